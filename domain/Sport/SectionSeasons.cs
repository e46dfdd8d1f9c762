using System;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A season of a section.
    /// </summary>
    public class SectionSeasons : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected SectionSeasons()
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }
    }

    /// <summary>
    /// Repository of SectionSeasons.
    /// </summary>
    public interface ISectionSeasonsRepository : IRepository<SectionSeasons, Guid>
    {
    }
}
