using System;
using System.Collections.Generic;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Dtos;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport.Public.Dtos
{
    /// <summary>
    /// A page of a channel's enabled sports, by title keyword.
    /// </summary>
    public class SportsPageRequestDto : App.Dtos.SportsPageRequestDto
    {
    }

    /// <summary>
    /// A sport in a page.
    /// </summary>
    public class SportsPageResponseDto : App.Dtos.SportsPageResponseDto
    {
    }

    /// <summary>
    /// A section (league).
    /// </summary>
    public class SectionsPageResponseDto : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string ShortName { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }
    }

    /// <summary>
    /// A page of matches.
    /// </summary>
    public class MatchesPageRequestDto : PagedAndSortedResultRequestDto
    {
    }

    /// <summary>
    /// A match in a page.
    /// </summary>
    public class MatchesPageResponseDto : EntityDto<Guid>
    {
        /// <summary>
        /// Kick-off, local time as 100-ns ticks since 1970-01-01.
        /// </summary>
        public long MatchDay { get; set; }

        /// <summary>
        /// The home team's name.
        /// </summary>
        public string HomeTeam { get; set; }

        /// <summary>
        /// The away team's name.
        /// </summary>
        public string AwayTeam { get; set; }

        /// <summary>
        /// The section's title.
        /// </summary>
        public string Section { get; set; }
    }

    /// <summary>
    /// The events of one type of a match.
    /// </summary>
    public class MatchEventsDto
    {
        public int Type { get; set; }

        public List<List<object>> Data { get; set; }
    }

    /// <summary>
    /// A page of section configs, newest section first.
    /// </summary>
    public class SectionConfigsPageRequestDto : PagedAndSortedResultRequestDto
    {
        public SortType? SortType { get; set; }
    }

    /// <summary>
    /// A section config with its section's match row.
    /// </summary>
    public class SectionConfigsPageDto : EntityDto<Guid>
    {
        public Guid SectionId { get; set; }

        public string EventName { get; set; }

        public string TeamAName { get; set; }

        public string TeamBName { get; set; }

        public DateTime SectionDatetime { get; set; }

        public bool HostLetBall { get; set; }

        public decimal LetBallCount { get; set; }

        public string SectionScore { get; set; }

        public string HostLetBallWinOrLose { get; set; }

        public bool HalfHostLetBall { get; set; }

        public decimal HalfLetBallCount { get; set; }

        public string HalfHostLetBallWinOrLose { get; set; }

        public decimal OddsMin { get; set; }

        public PlayType PlayType { get; set; }

        public decimal Odds { get; set; }

        public string PlayType3Bifen { get; set; }

        public decimal PlayType1ProbabilitiesLower { get; set; }

        public decimal PlayType1ProbabilitiesUpper { get; set; }

        public decimal PlayType2ProbabilitiesLower { get; set; }

        public decimal PlayType2ProbabilitiesUpper { get; set; }

        public decimal PlayType3TrueProbabilitiesLower { get; set; }

        public decimal PlayType3TrueProbabilitiesUpper { get; set; }

        public decimal PlayType3NullProbabilitiesLower { get; set; }

        public decimal PlayType3NullProbabilitiesUpper { get; set; }

        /// <summary>
        /// The name of the section's line type.
        /// </summary>
        public string LineType { get; set; }

        /// <summary>
        /// The name of the section's ball game type.
        /// </summary>
        public string BallType { get; set; }
    }
}
