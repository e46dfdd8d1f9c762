using System;
using System.Collections.Generic;
using QuaviNia.XTime.SportAnalyse.Dtos;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos
{
    /// <summary>
    /// A page of matches, newest first, by the filters of the admin match list.
    /// </summary>
    public class MatchesPageRequestDto : PageRequestDto
    {
        /// <summary>
        /// Part of the match code.
        /// </summary>
        public string OuterCode { get; set; }

        /// <summary>
        /// 1: has a score, 2: no score, 3: finished.
        /// </summary>
        public int? ImmediatelyStatus { get; set; }

        public string HomeTeamName { get; set; }

        public string GuestTeamName { get; set; }

        /// <summary>
        /// A day (date text); keeps the matches starting within 24 hours of it.
        /// </summary>
        public string MatchDay { get; set; }

        /// <summary>
        /// Part of the section code.
        /// </summary>
        public string LeagueCode { get; set; }

        /// <summary>
        /// The play type filter groups in force (1, 2, 3, 6, 9).
        /// </summary>
        public List<int> PlayType { get; set; }

        public int? MatchNumber { get; set; }

        /// <summary>
        /// 1, 2, or 3 (stored status 4).
        /// </summary>
        public int? MatchStatus { get; set; }

        /// <summary>
        /// 1: home wins, 2: visitors win, 3: draw.
        /// </summary>
        public int? HomeAndGuest { get; set; }

        public int? CornerMatchNumber { get; set; }

        public int? CornerMatchStatus { get; set; }

        /// <summary>
        /// 1: any red card, 2: none.
        /// </summary>
        public int? RedAndBlack { get; set; }

        public int? WhoGetsFirstRed { get; set; }

        public int? WhoGetsFirstPenalty { get; set; }

        /// <summary>
        /// 1: home wins, 2: visitors win, 3: draw.
        /// </summary>
        public int? FinalWinner { get; set; }
    }

    /// <summary>
    /// A match in the admin list.
    /// </summary>
    public class MatchesPageResponseDto : EntityDto<Guid>
    {
        public string PlatformId { get; set; }

        public int? Code { get; set; }

        public string HomeTeam { get; set; }

        public string VisitingTeam { get; set; }

        public string LineColor { get; set; }

        public string Section { get; set; }

        /// <summary>
        /// Minutes played, at most 45.
        /// </summary>
        public int MinLaunched { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// Unix seconds.
        /// </summary>
        public long StartDate { get; set; }

        public int? HomeTeamScore { get; set; }

        public int? VisitingTeamScore { get; set; }

        public string Result { get; set; }

        public int? HomeTeamRedCard { get; set; }

        public int? GuestTeamRedCard { get; set; }
    }

    /// <summary>
    /// The match fields staff edit.
    /// </summary>
    public class MatchesEditableDto
    {
        public int? HomeTeamScore { get; set; }

        public int? VisitingTeamScore { get; set; }

        public int? HomeTeamHalfScore { get; set; }

        public int? VisitingTeamHalfScore { get; set; }

        public int? HomeTeamOvertimeScore { get; set; }

        public int? VisitingTeamOvertimeScore { get; set; }

        public int? HomeTeamRedCard { get; set; }

        public int? VisitingTeamRedCard { get; set; }

        public int? HomeTeamYellowCard { get; set; }

        public int? VisitingTeamYellowCard { get; set; }

        public string HomeTeamRank { get; set; }

        public string VisitingTeamRank { get; set; }

        public bool IsWalking { get; set; }

        public string InitialIndex { get; set; }

        public int? KickOff { get; set; }

        public int? HomeTeamCornerKick { get; set; }

        public int? GuestTeamCornerKick { get; set; }

        public int? Penalty { get; set; }

        public int WinningTeam { get; set; }

        /// <summary>
        /// Seconds played.
        /// </summary>
        public int Duration { get; set; }

        public string SizesBalls { get; set; }

        public int Status { get; set; }

        public Guid? RoundId { get; set; }
    }

    /// <summary>
    /// One match with its teams, statistics and corner/card/penalty summaries.
    /// </summary>
    public class MatchesResponseDto : MatchesEditableDto
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Statistics as stored (JSON).
        /// </summary>
        public string MoreInfo { get; set; }

        public string PlatformId { get; set; }

        /// <summary>
        /// The venue.
        /// </summary>
        public string vs { get; set; }

        /// <summary>
        /// Unix seconds.
        /// </summary>
        public long StartDate { get; set; }

        public int? Code { get; set; }

        public string HomeTeam { get; set; }

        public string VisitingTeam { get; set; }

        public string Section { get; set; }

        public MatchesResponseDtoTeams Teams { get; set; }

        /// <summary>
        /// The statistics read from MoreInfo.
        /// </summary>
        public object DataStatistics { get; set; }

        /// <summary>
        /// Whether more than five minutes were played.
        /// </summary>
        public bool IfStatistics { get; set; }

        public List<MatchesResponseDtoSummaryData> SummaryData { get; set; }
    }

    /// <summary>
    /// The team names of a match.
    /// </summary>
    public class MatchesResponseDtoTeams
    {
        public string HomeTeam { get; set; }

        public string VisitingTeam { get; set; }
    }

    /// <summary>
    /// A corner, card or penalty summary of a match.
    /// </summary>
    public class MatchesResponseDtoSummaryData
    {
        public PlayType Type { get; set; }

        public string LastHit { get; set; }

        /// <summary>
        /// The kick-off minute (30 when unknown).
        /// </summary>
        public int FirstKick { get; set; }

        public string AfterSection { get; set; }
    }

    /// <summary>
    /// All the editable fields of a match (a null score or card count is stored as null).
    /// </summary>
    public class MatchesUpdateRequestDto : MatchesEditableDto
    {
        /// <summary>
        /// The venue.
        /// </summary>
        public string VenueId { get; set; }

        /// <summary>
        /// Statistics, any JSON; stored serialized.
        /// </summary>
        public object MoreInfo { get; set; }
    }

    /// <summary>
    /// Whether a match change was saved.
    /// </summary>
    public class MatchesUpdateResponseDto
    {
        public bool Result { get; set; }
    }

    /// <summary>
    /// The result entries of a match, replacing or added to the stored ones.
    /// </summary>
    public class MatcheResultUpdateRequestDto
    {
        /// <summary>
        /// Add to the stored entries (an entry with the same key replaces the stored one) instead of replacing them.
        /// </summary>
        public bool IsAdditional { get; set; }

        public List<List<int>> Result { get; set; }
    }

    /// <summary>
    /// The play numbers of a match, replacing or added to the stored ones.
    /// </summary>
    public class MatchePlayNoUpdateRequestDto
    {
        public bool IsAdditional { get; set; }

        public List<List<object>> PlayNo { get; set; }
    }

    /// <summary>
    /// A match as the config tests read it.
    /// </summary>
    public class MatchesDto : EntityDto<Guid>
    {
        public Guid SportId { get; set; }

        public Guid SectionId { get; set; }

        /// <summary>
        /// Kick-off as yyyyMMddHHmm.
        /// </summary>
        public string StartDate { get; set; }

        public int Status { get; set; }

        public int? HomeTeamScore { get; set; }

        public int? VisitingTeamScore { get; set; }

        public int? HomeTeamHalfScore { get; set; }

        public int? VisitingTeamHalfScore { get; set; }

        public int? HomeTeamOvertimeScore { get; set; }

        public int? VisitingTeamOvertimeScore { get; set; }

        public string MatchResult { get; set; }
    }

    /// <summary>
    /// The odds rows of a match from one company for one play type.
    /// </summary>
    public class MatchDatasDto : EntityDto<Guid>
    {
        public Guid MatchId { get; set; }

        public Guid SectionId { get; set; }

        public Guid CompanyId { get; set; }

        public PlayType Type { get; set; }

        /// <summary>
        /// JSON of the rows (lists of strings).
        /// </summary>
        public string Data { get; set; }
    }

    /// <summary>
    /// The events of one type of a match.
    /// </summary>
    public class MatchEventsUpdateDto
    {
        public int Type { get; set; }

        /// <summary>
        /// JSON of the events.
        /// </summary>
        public string Data { get; set; }
    }

    /// <summary>
    /// The match summary just saved.
    /// </summary>
    public class MatchSummaryDatasUpdateResponseDto : EntityDto<Guid>
    {
    }

    /// <summary>
    /// The multi-source match summary just saved.
    /// </summary>
    public class MatchSummaryDataMultyUpdateResponseDto : EntityDto<Guid>
    {
    }
}
