using System;
using System.Collections.Generic;
using QuaviNia.XTime.SportAnalyse.Dtos;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport.App.Dtos
{
    /// <summary>
    /// A page of matches of one list type, optionally of one section and time span.
    /// </summary>
    public class MatchesPageRequestDto : PageRequestDto
    {
        public DimensionType DimensionType { get; set; }

        /// <summary>
        /// Applies with the LeftRightPermission dimension only.
        /// </summary>
        public Guid? SectionId { get; set; }

        public DateTime? BeginTime { get; set; }

        public DateTime? EndTime { get; set; }

        /// <summary>
        /// False leaves finished matches out; null does not filter.
        /// </summary>
        public bool? ContainFinished { get; set; }

        public MatchListType ListType { get; set; }
    }

    /// <summary>
    /// A match in a list, with whether the user follows it and the play types its section is analysed for.
    /// </summary>
    public class MatchesPageResponseDto : EntityDto<Guid>
    {
        public string LeagueId { get; set; }

        public string LeagueName { get; set; }

        public string LeagueUrl { get; set; }

        public string MatchInfo { get; set; }

        /// <summary>
        /// Kick-off as 100-ns ticks since 1970-01-01 (local time).
        /// </summary>
        public long MatchDay { get; set; }

        /// <summary>
        /// -1 when the match is over.
        /// </summary>
        public int MatchState { get; set; }

        public string MatchResult { get; set; }

        public DateTime? MatchTime { get; set; }

        public DateTime? SaleEnd { get; set; }

        public TeamDto HomeTeam { get; set; }

        public TeamDto VisitTeam { get; set; }

        public SectionDto Section { get; set; }

        public bool IsCollected { get; set; }

        /// <summary>
        /// The section's config play types, as ints.
        /// </summary>
        public List<int> SectionConfigs { get; set; }

        public bool IsHaveConfig { get; set; }
    }

    /// <summary>
    /// A team of a match.
    /// </summary>
    public class TeamDto
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The section (league) of a match.
    /// </summary>
    public class SectionDto
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// One match with its analysis windows, the summaries the user may see and the cards that allowed them.
    /// </summary>
    public class MatchesResponseDto : EntityDto<Guid>
    {
        public Guid SectionId { get; set; }

        public string SectionName { get; set; }

        public string SectionShortName { get; set; }

        public int SectionNo { get; set; }

        public Guid HostTeamId { get; set; }

        public string HostTeamName { get; set; }

        public string HostTeamShortName { get; set; }

        public string HostTeamRank { get; set; }

        public Guid VisitingTeamId { get; set; }

        public string VisitingTeamName { get; set; }

        public string VisitingTeamShortName { get; set; }

        public string VisitingTeamRank { get; set; }

        /// <summary>
        /// Kick-off as 100-ns ticks since 1970-01-01 (local time).
        /// </summary>
        public long MatchDay { get; set; }

        public string MatchResult { get; set; }

        public string MatchBet { get; set; }

        public MatcheType MatchType { get; set; }

        public string BetType { get; set; }

        public DateTime? OpenTime { get; set; }

        public int Status { get; set; }

        public int? HostTeamScore { get; set; }

        public int? VisitingTeamScore { get; set; }

        public int? HostTeamHalfScore { get; set; }

        public int? VisitingTeamHalfScore { get; set; }

        public string Odds { get; set; }

        /// <summary>
        /// The odds of company 0.
        /// </summary>
        public MatchOddsDetail OddsDetails { get; set; }

        public string AsianOdds { get; set; }

        public MatchOddsDetail AsianOddsDetails { get; set; }

        public string BigSmallOdds { get; set; }

        public MatchOddsDetail BigSmallOddsDetails { get; set; }

        public string Injury { get; set; }

        public bool IsCollected { get; set; }

        public List<int> SectionConfigs { get; set; }

        public bool IsHaveConfig { get; set; }

        public List<MatchesResponseDtoSectionDealTime> SectionDealTimeList { get; set; }

        public List<MatchesResponseDtoSummaryData> Datas { get; set; } = new List<MatchesResponseDtoSummaryData>();

        public List<MatchesResponseDtoBoughtCards> BoughtCards { get; set; }
    }

    /// <summary>
    /// The times of one play type's section config for a match: deal time, window start, window end.
    /// </summary>
    public class MatchesResponseDtoSectionDealTime
    {
        public PlayType Type { get; set; }

        public List<DateTime> DateTimes { get; set; }

        /// <summary>
        /// The config as stored (JSON of a <see cref="SectionConfigsConfig"/>).
        /// </summary>
        public string Config { get; set; }
    }

    /// <summary>
    /// The summary of one play type of a match.
    /// </summary>
    public class MatchesResponseDtoSummaryData
    {
        public PlayType Type { get; set; }

        /// <summary>
        /// -1 when the user may not see it.
        /// </summary>
        public int? ConfidenceIndex { get; set; }

        public PlayType5DataDto Data { get; set; }

        public string Result { get; set; }

        public DateTime? CreateDate { get; set; }
    }

    /// <summary>
    /// A card that allowed the user to see a match, with its group's code.
    /// </summary>
    public class MatchesResponseDtoBoughtCards
    {
        public Guid Id { get; set; }

        public string GroupCode { get; set; }
    }

    /// <summary>
    /// A page of multi-source match summaries.
    /// </summary>
    public class MatchSummaryDataMultyPageRequestDto : PageRequestDto
    {
    }

    /// <summary>
    /// A match with its current section and, when present, its CaiJing summary result.
    /// </summary>
    public class MatchSummaryDataMultyPageResponseDto : EntityDto<Guid>
    {
        public string LeagueName { get; set; }

        public Guid CurrentSectionId { get; set; }

        public string CurrentSectionName { get; set; }

        public QuaviNia.XTime.Enum.EntityStatus CurrentSectionStatus { get; set; }

        public string Weather { get; set; }

        public int? WeatherStatus { get; set; }

        public Guid HomeTeamId { get; set; }

        public Guid AwayTeamId { get; set; }

        public int? HomeTeamGoalCount { get; set; }

        public int? AwayTeamGoalCount { get; set; }

        /// <summary>
        /// Kick-off as Matches.MatchDay.
        /// </summary>
        public long MatchDate { get; set; }

        public int MatchStatus { get; set; }

        public bool IfExistsRemark { get; set; }

        public string Result { get; set; }
    }

    /// <summary>
    /// Follows a match.
    /// </summary>
    public class CollectMatchesCreateRequestDto
    {
        public Guid MatchId { get; set; }
    }

    /// <summary>
    /// Whether a follow or unfollow succeeded.
    /// </summary>
    public class CollectMatchesCreateResponseDto
    {
        public bool Result { get; set; }
    }

    /// <summary>
    /// A page (1-based <see cref="CurPage"/>) of matches within up to three issue day ranges, of one list type.
    /// </summary>
    public class CollectMachesPageRequestDto : PagedAndSortedResultRequestDto
    {
        public string IssueTennatId { get; set; }

        public string IssueTennatDay { get; set; }

        public string IssueTennatId2 { get; set; }

        public string IssueTennatDay2 { get; set; }

        public string IssueTennatId3 { get; set; }

        public string IssueTennatDay3 { get; set; }

        public int CurPage { get; set; }

        /// <summary>
        /// Collect, History, or anything else for the upcoming matches.
        /// </summary>
        public MatchListType Type { get; set; }
    }
}
