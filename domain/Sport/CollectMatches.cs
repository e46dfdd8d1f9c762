using System;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A match a user follows.
    /// </summary>
    public class CollectMatches : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        /// <summary>
        /// A new row with a new id (also used by EF and AutoMapper).
        /// </summary>
        public CollectMatches()
            : base(Guid.NewGuid())
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The user.
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// The match (Matches.Id).
        /// </summary>
        public Guid MatchId { get; set; }
    }

    /// <summary>
    /// Repository of CollectMatches.
    /// </summary>
    public interface ICollectMatchesRepository : IRepository<CollectMatches, Guid>
    {
    }
}
