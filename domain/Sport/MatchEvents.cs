using System;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// The events of one type of a match.
    /// </summary>
    public class MatchEvents : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected MatchEvents()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public MatchEvents(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The match (Matches.Id).
        /// </summary>
        public Guid MatchId { get; set; }

        /// <summary>
        /// The event type.
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// The events (JSON List<List<object>>).
        /// </summary>
        public string Data { get; set; }
    }

    /// <summary>
    /// Repository of MatchEvents.
    /// </summary>
    public interface IMatchEventsRepository : IRepository<MatchEvents, Guid>
    {
    }
}
