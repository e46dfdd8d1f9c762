using System;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A team's home.
    /// </summary>
    public class TeamHomes : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        /// <summary>
        /// A new row with a new id (also used by EF and AutoMapper).
        /// </summary>
        public TeamHomes()
            : base(Guid.NewGuid())
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }
    }

    /// <summary>
    /// Repository of TeamHomes.
    /// </summary>
    public interface ITeamHomesRepository : IRepository<TeamHomes, Guid>
    {
    }
}
