using System;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Dtos;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport.App.Dtos
{
    /// <summary>
    /// A page of a channel's enabled sports, by title keyword.
    /// </summary>
    public class SportsPageRequestDto : PageRequestDto
    {
        public Guid ChannelId { get; set; }

        public string Keyword { get; set; }
    }

    /// <summary>
    /// A sport in a page.
    /// </summary>
    public class SportsPageResponseDto : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string Code { get; set; }

        public int Sort { get; set; }
    }

    /// <summary>
    /// A page of a sport's enabled sections, optionally hot ones only, by title keyword.
    /// </summary>
    public class SectionsPageRequestDto : PageRequestDto
    {
        public Guid SportId { get; set; }

        public bool? IsHot { get; set; }

        public string Keyword { get; set; }
    }

    /// <summary>
    /// A section (league) in a page.
    /// </summary>
    public class SectionsPageResponseDto : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string ShortName { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }

        public bool IsHot { get; set; }
    }

    /// <summary>
    /// A page of section probability statistics of one play type, ordered by its probability.
    /// </summary>
    public class SectionProbabilityStatisticsPageRequestDto : PagedAndSortedResultRequestDto
    {
        /// <summary>
        /// Desc when null.
        /// </summary>
        public SortType? SortType { get; set; }

        /// <summary>
        /// A PlayType value (1, 2, or another for win/lose score); required.
        /// </summary>
        public int? PlayType { get; set; }
    }

    /// <summary>
    /// The probabilities of a section.
    /// </summary>
    public class SectionProbabilityStatisticsPageResponseDto
    {
        public Guid SectionId { get; set; }

        public string EventName { get; set; }

        public string SectionScore { get; set; }

        public decimal PlayType1Probability { get; set; }

        public decimal PlayType2Probability { get; set; }

        public decimal PlayType3Probability { get; set; }
    }
}
