using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A team of a season.
    /// </summary>
    public class SectionSeasonTeams : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected SectionSeasonTeams()
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }
    }
}
