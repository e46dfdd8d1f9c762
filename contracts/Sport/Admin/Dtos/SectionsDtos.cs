using System;
using System.Collections.Generic;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Dtos;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos
{
    /// <summary>
    /// A page of a sport's sections, by hot flag, status, regions and title keyword.
    /// </summary>
    public class SectionsPageRequestDto : PageRequestDto
    {
        public Guid SportId { get; set; }

        public bool? IsHot { get; set; }

        public EntityStatus? Status { get; set; }

        public List<Guid> Regions { get; set; }

        public string Keyword { get; set; }
    }

    /// <summary>
    /// A section in a page, with its region's title.
    /// </summary>
    public class SectionsPageResponseDto : EntityDto<Guid>
    {
        public string Initial { get; set; }

        public int Level { get; set; }

        public string Title { get; set; }

        public string Region { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }

        public bool IsCollect { get; set; }

        public bool IsHot { get; set; }

        public int Type { get; set; }
    }

    /// <summary>
    /// A new section, or all the fields of a section to change.
    /// </summary>
    public class SectionsCreateRequestDto
    {
        public Guid RegionId { get; set; }

        public Guid? ParentId { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }

        public string Thumb { get; set; }

        public int Type { get; set; }

        public string Synopsis { get; set; }

        public EntityStatus Status { get; set; }

        public bool IsHot { get; set; }

        public int Level { get; set; }

        public int Sort { get; set; }

        public bool IsCollect { get; set; }

        public string Color { get; set; }
    }

    /// <summary>
    /// All the fields of a section to change.
    /// </summary>
    public class SectionsUpdateRequestDto : SectionsCreateRequestDto
    {
    }

    /// <summary>
    /// A section (league).
    /// </summary>
    public class SectionsDto : EntityDto<Guid>
    {
        public Guid SportId { get; set; }

        public Guid RegionId { get; set; }

        public Guid? ParentId { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string ShortName { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }

        public string Thumb { get; set; }

        public int Type { get; set; }

        public string Synopsis { get; set; }

        public EntityStatus Status { get; set; }

        public bool IsHot { get; set; }

        public int Level { get; set; }

        public int Sort { get; set; }

        public bool IsCollect { get; set; }
    }

    /// <summary>
    /// The section just created or changed.
    /// </summary>
    public class SectionsCreateResponseDto : SectionsDto
    {
    }

    /// <summary>
    /// Sections to mark collected and not collected.
    /// </summary>
    public class SectionsUpdateIsCollectRequestDto
    {
        public List<Guid> IsCollect { get; set; }

        public List<Guid> NoCollect { get; set; }
    }

    /// <summary>
    /// Whether the collected flags were saved.
    /// </summary>
    public class SectionsUpdateIsCollectResponseDto
    {
        public bool Result { get; set; }
    }

    /// <summary>
    /// Sections to give one level.
    /// </summary>
    public class SectionsUpdateLevelRequestDto
    {
        public List<Guid> Sections { get; set; }

        public int Level { get; set; }
    }

    /// <summary>
    /// Whether the levels were saved.
    /// </summary>
    public class SectionsUpdateLevelResponseDto
    {
        public bool Result { get; set; }
    }

    /// <summary>
    /// A page of a season's rounds.
    /// </summary>
    public class SectionSeasonRoundsPageRequestDto : PageRequestDto
    {
        public Guid SeasonId { get; set; }
    }

    /// <summary>
    /// Changes to a season round.
    /// </summary>
    public class SectionSeasonRoundsUpdateRequestDto
    {
        public Guid? SubSectionId { get; set; }

        public string Title { get; set; }

        public string Code { get; set; }

        public int Sort { get; set; }
    }

    /// <summary>
    /// A new round of a season.
    /// </summary>
    public class SectionSeasonRoundsCreateRequestDto : SectionSeasonRoundsUpdateRequestDto
    {
        public Guid SeasonId { get; set; }
    }

    /// <summary>
    /// A season round.
    /// </summary>
    public class SectionSeasonRoundsDto : EntityDto<Guid>
    {
        public Guid SeasonId { get; set; }

        public Guid? SubSectionId { get; set; }

        public string Title { get; set; }

        public string Code { get; set; }

        public int Sort { get; set; }
    }

    /// <summary>
    /// A season round in a page.
    /// </summary>
    public class SectionSeasonRoundsPageResponseDto : SectionSeasonRoundsDto
    {
    }

    /// <summary>
    /// The season round just created or changed.
    /// </summary>
    public class SectionSeasonRoundsCreateResponseDto : SectionSeasonRoundsDto
    {
    }

    /// <summary>
    /// The season team just created.
    /// </summary>
    public class SectionSeasonTeamsCreateResponseDto : EntityDto<Guid>
    {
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
    /// The hit counts and probabilities of a section.
    /// </summary>
    public class SectionProbabilityStatisticsPageResponseDto : EntityDto<Guid>
    {
        public Guid SectionId { get; set; }

        public string EventName { get; set; }

        public string SectionScore { get; set; }

        public int PlayType1RightCount { get; set; }

        public int PlayType1Count { get; set; }

        public decimal PlayType1Probability { get; set; }

        public int PlayType2RightCount { get; set; }

        public int PlayType2Count { get; set; }

        public decimal PlayType2Probability { get; set; }

        public int PlayType3RightCount { get; set; }

        public int PlayType3Count { get; set; }

        public decimal PlayType3Probability { get; set; }
    }

    /// <summary>
    /// The hit counts of a section; the probabilities are derived from them.
    /// </summary>
    public class SectionProbabilityStatisticsCreateRequestDto
    {
        public Guid SectionId { get; set; }

        public int TotalCount { get; set; }

        public int PlayType1RightCount { get; set; }

        public int PlayType1Count { get; set; }

        public int PlayType2RightCount { get; set; }

        public int PlayType2Count { get; set; }

        public int PlayType3RightCount { get; set; }

        public int PlayType3Count { get; set; }
    }
}
