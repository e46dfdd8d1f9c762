using System;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// A mystery code.
    /// </summary>
    public class MysteryCodes : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected MysteryCodes()
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }
    }

    /// <summary>
    /// Repository of MysteryCodes.
    /// </summary>
    public interface IMysteryCodesRepository : IRepository<MysteryCodes, Guid>
    {
    }
}
