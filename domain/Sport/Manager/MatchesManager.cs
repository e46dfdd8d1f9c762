/*
 * Writes new values onto a Matches entity the caller has already loaded and hands that same
 * instance back in a finished task. Nothing here loads or saves: both are left to the caller.
 * UpdateAsync overwrites the match's main fields in one call. UpdateResultAsync and
 * UpdatePlayNoAsync each change one JSON text column, so either can follow UpdateAsync without
 * undoing it.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// Changes matches.
    /// </summary>
    public class MatchesManager : DomainService
    {
        /// <summary>
        /// Sets every given member of <paramref name="match"/>; null values are stored as given.
        /// </summary>
        public virtual Task<Matches> UpdateAsync(Matches match, string venueId, int? code, long startDate,
            int? homeTeamScore, int? visitingTeamScore, int? homeTeamHalfScore, int? visitingTeamHalfScore,
            int? homeTeamOvertimeScore, int? visitingTeamOvertimeScore, int? homeTeamRedCard, int? visitingTeamRedCard,
            int? homeTeamYellowCard, int? visitingTeamYellowCard, string homeTeamRank, string visitingTeamRank, bool isWalking,
            string initialIndex, int? kickOff, int? homeTeamCornerKick, int? guestTeamCornerKick, int? penalty, int winningTeam,
            int duration, string sizesBalls, int status, Guid? roundId, string moreInfo)
        {
            // A null match throws NullReferenceException here, before any field changes. Every
            // member is assigned, so a caller that means to keep a field must pass its current
            // value.
            match.VenueId = venueId;
            match.Code = code;
            match.StartDate = startDate;
            match.HomeTeamScore = homeTeamScore;
            match.VisitingTeamScore = visitingTeamScore;
            match.HomeTeamHalfScore = homeTeamHalfScore;
            match.VisitingTeamHalfScore = visitingTeamHalfScore;
            match.HomeTeamOvertimeScore = homeTeamOvertimeScore;
            match.VisitingTeamOvertimeScore = visitingTeamOvertimeScore;
            match.HomeTeamRedCard = homeTeamRedCard;
            match.VisitingTeamRedCard = visitingTeamRedCard;
            match.HomeTeamYellowCard = homeTeamYellowCard;
            match.VisitingTeamYellowCard = visitingTeamYellowCard;
            match.HomeTeamRank = homeTeamRank;
            match.VisitingTeamRank = visitingTeamRank;
            match.IsWalking = isWalking;
            match.InitialIndex = initialIndex;
            match.KickOff = kickOff;
            match.HomeTeamCornerKick = homeTeamCornerKick;
            match.GuestTeamCornerKick = guestTeamCornerKick;
            match.Penalty = penalty;
            match.WinningTeam = winningTeam;
            match.Duration = duration;
            match.SizesBalls = sizesBalls;
            match.Status = status;
            match.RoundId = roundId;
            match.MoreInfo = moreInfo;
            // Task.FromResult gives an already finished task, so no work is deferred; the result
            // is the changed argument itself, not a new object.
            return Task.FromResult(match);
        }

        /// <summary>
        /// Sets the results (JSON List&lt;List&lt;int&gt;&gt;).
        /// </summary>
        public virtual Task<Matches> UpdateResultAsync(Matches match, string result)
        {
            // The text is stored as given; nothing here checks that it parses as the JSON shape
            // named above.
            match.Result = result;
            return Task.FromResult(match);
        }

        /// <summary>
        /// Sets who scored first (JSON List&lt;List&lt;object&gt;&gt;).
        /// </summary>
        public virtual Task<Matches> UpdatePlayNoAsync(Matches match, string playNo)
        {
            match.PlayNo = playNo;
            return Task.FromResult(match);
        }
    }
}
