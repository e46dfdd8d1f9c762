using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// Builds and changes match events.
    /// </summary>
    public class MatchEventsManager : DomainService
    {
        /// <summary>
        /// The new events of type <paramref name="type"/> of match <paramref name="matchId"/>.
        /// </summary>
        public virtual Task<MatchEvents> CreateAsync(Guid? tenantId, Guid matchId, int type, string data)
        {
            return Task.FromResult(new MatchEvents(Guid.NewGuid())
            {
                TenantId = tenantId,
                MatchId = matchId,
                Type = type,
                Data = data
            });
        }

        /// <summary>
        /// Replaces the events (JSON).
        /// </summary>
        public virtual Task<MatchEvents> UpdateAsync(MatchEvents model, string data)
        {
            model.Data = data;
            return Task.FromResult(model);
        }
    }
}
