using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// Builds the matches users follow.
    /// </summary>
    public class CollectMatchesManager : DomainService
    {
        /// <summary>
        /// A new follow of <paramref name="matchId"/> by <paramref name="userId"/>.
        /// </summary>
        public virtual Task<CollectMatches> CreateAsync(Guid userId, Guid matchId)
        {
            return Task.FromResult(new CollectMatches { UserId = userId, MatchId = matchId });
        }
    }
}
