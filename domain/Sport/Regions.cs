using System;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A region (country) of sections.
    /// </summary>
    public class Regions : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected Regions()
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The sport (Sports.Id); new sections of the region take it.
        /// </summary>
        public Guid SportId { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Title { get; set; }
    }

    /// <summary>
    /// Repository of Regions.
    /// </summary>
    public interface IRegionsRepository : IRepository<Regions, Guid>
    {
    }
}
