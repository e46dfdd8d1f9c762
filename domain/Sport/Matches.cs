using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A match (kick-off, teams, section, scores, odds); rows come from the spider.
    /// </summary>
    public class Matches : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected Matches()
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The sport (Sports.Id).
        /// </summary>
        public Guid SportId { get; set; }

        /// <summary>
        /// The section (league) of the match (Sections.Id).
        /// </summary>
        public Guid SectionId { get; set; }

        /// <summary>
        /// The home team (Teams.Id).
        /// </summary>
        public Guid HomeTeamId { get; set; }

        /// <summary>
        /// The visiting team (Teams.Id).
        /// </summary>
        public Guid VisitingTeamId { get; set; }

        /// <summary>
        /// The season round (SectionSeasonRounds.Id).
        /// </summary>
        public Guid? RoundId { get; set; }

        /// <summary>
        /// The match id on the source platform.
        /// </summary>
        public string PlatformId { get; set; }

        /// <summary>
        /// The match number.
        /// </summary>
        public int? Code { get; set; }

        /// <summary>
        /// The venue.
        /// </summary>
        public string VenueId { get; set; }

        /// <summary>
        /// Kick-off, local time as 100-ns ticks since 1970-01-01.
        /// </summary>
        public long MatchDay { get; set; }

        /// <summary>
        /// Kick-off as Unix seconds.
        /// </summary>
        public long StartDate { get; set; }

        /// <summary>
        /// Planned kick-off time.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Actual kick-off time.
        /// </summary>
        public DateTime? RealStartTime { get; set; }

        /// <summary>
        /// When the match is over (history once reached).
        /// </summary>
        public DateTime FinalTime { get; set; }

        /// <summary>
        /// When the match opens for sale.
        /// </summary>
        public DateTime? OpenTime { get; set; }

        /// <summary>
        /// Match time of the lottery listing.
        /// </summary>
        public DateTime? MatchTime { get; set; }

        /// <summary>
        /// End of sale.
        /// </summary>
        public DateTime? SaleEnd { get; set; }

        /// <summary>
        /// State: 1, 2, 4 in play states, 3 = over (MatcheStatus.Over).
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// State of the lottery listing; -1 = finished.
        /// </summary>
        public int MatchState { get; set; }

        /// <summary>
        /// The league id of the lottery listing.
        /// </summary>
        public string LeagueId { get; set; }

        /// <summary>
        /// The league name.
        /// </summary>
        public string LeagueName { get; set; }

        /// <summary>
        /// Match information text.
        /// </summary>
        public string MatchInfo { get; set; }

        /// <summary>
        /// Home team name of the lottery listing.
        /// </summary>
        public string HomeTeam { get; set; }

        /// <summary>
        /// Visiting team name of the lottery listing.
        /// </summary>
        public string VisitTeam { get; set; }

        /// <summary>
        /// The result text (read by MatchHelper.GetMatchType).
        /// </summary>
        public string MatchResult { get; set; }

        /// <summary>
        /// The bet of the match.
        /// </summary>
        public string MatchBet { get; set; }

        /// <summary>
        /// The bet type.
        /// </summary>
        public string BetType { get; set; }

        /// <summary>
        /// Odds.
        /// </summary>
        public string Odds { get; set; }

        /// <summary>
        /// Odds per company (JSON column).
        /// </summary>
        public List<MatchOddsDetail> OddsDetails { get; set; }

        /// <summary>
        /// Asian handicap odds.
        /// </summary>
        public string AsianOdds { get; set; }

        /// <summary>
        /// Asian handicap odds per company (JSON column).
        /// </summary>
        public List<MatchOddsDetail> AsianOddsDetails { get; set; }

        /// <summary>
        /// Over/under odds.
        /// </summary>
        public string BigSmallOdds { get; set; }

        /// <summary>
        /// Over/under odds per company (JSON column).
        /// </summary>
        public List<MatchOddsDetail> BigSmallOddsDetails { get; set; }

        /// <summary>
        /// Injury news.
        /// </summary>
        public string Injury { get; set; }

        /// <summary>
        /// Home score; null while there is none.
        /// </summary>
        public int? HomeTeamScore { get; set; }

        /// <summary>
        /// Visiting score.
        /// </summary>
        public int? VisitingTeamScore { get; set; }

        /// <summary>
        /// Home half-time score.
        /// </summary>
        public int? HomeTeamHalfScore { get; set; }

        /// <summary>
        /// Visiting half-time score.
        /// </summary>
        public int? VisitingTeamHalfScore { get; set; }

        /// <summary>
        /// Home overtime score.
        /// </summary>
        public int? HomeTeamOvertimeScore { get; set; }

        /// <summary>
        /// Visiting overtime score.
        /// </summary>
        public int? VisitingTeamOvertimeScore { get; set; }

        /// <summary>
        /// Home red cards.
        /// </summary>
        public int? HomeTeamRedCard { get; set; }

        /// <summary>
        /// Visiting red cards.
        /// </summary>
        public int? VisitingTeamRedCard { get; set; }

        /// <summary>
        /// Home yellow cards.
        /// </summary>
        public int? HomeTeamYellowCard { get; set; }

        /// <summary>
        /// Visiting yellow cards.
        /// </summary>
        public int? VisitingTeamYellowCard { get; set; }

        /// <summary>
        /// Home team rank.
        /// </summary>
        public string HomeTeamRank { get; set; }

        /// <summary>
        /// Visiting team rank.
        /// </summary>
        public string VisitingTeamRank { get; set; }

        /// <summary>
        /// Walkover.
        /// </summary>
        public bool IsWalking { get; set; }

        /// <summary>
        /// Initial index.
        /// </summary>
        public string InitialIndex { get; set; }

        /// <summary>
        /// Kick-off minute (null: 30).
        /// </summary>
        public int? KickOff { get; set; }

        /// <summary>
        /// Home corners.
        /// </summary>
        public int? HomeTeamCornerKick { get; set; }

        /// <summary>
        /// Visiting corners.
        /// </summary>
        public int? GuestTeamCornerKick { get; set; }

        /// <summary>
        /// Penalties.
        /// </summary>
        public int? Penalty { get; set; }

        /// <summary>
        /// Who got it first: 1 home, 2 neither, 3 visiting.
        /// </summary>
        public int WinningTeam { get; set; }

        /// <summary>
        /// Seconds played.
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Over/under line.
        /// </summary>
        public string SizesBalls { get; set; }

        /// <summary>
        /// Statistics (JSON).
        /// </summary>
        public string MoreInfo { get; set; }

        /// <summary>
        /// Results (JSON List<List<int>>).
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Who scored first (JSON List<List<object>>).
        /// </summary>
        public string PlayNo { get; set; }

        /// <summary>
        /// Weather.
        /// </summary>
        public string Weather { get; set; }

        /// <summary>
        /// Weather code.
        /// </summary>
        public int? WeatherStatus { get; set; }

        /// <summary>
        /// Remark.
        /// </summary>
        public string Remark { get; set; }
    }

    /// <summary>
    /// Repository of Matches.
    /// </summary>
    public interface IMatchesRepository : IRepository<Matches, Guid>
    {
    }
}
