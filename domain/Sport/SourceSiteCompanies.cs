using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A company of a source site.
    /// </summary>
    public class SourceSiteCompanies : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected SourceSiteCompanies()
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }
    }
}
