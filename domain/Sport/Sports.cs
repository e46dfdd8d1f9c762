using System;
using QuaviNia.XTime.SportAnalyse.Public;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A sport of a channel.
    /// </summary>
    public class Sports : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected Sports()
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The channel.
        /// </summary>
        public Guid ChannelId { get; set; }

        /// <summary>
        /// Whether it is in use.
        /// </summary>
        public CommonStatus Status { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Code: football or basketball.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Sort order.
        /// </summary>
        public int Sort { get; set; }
    }

    /// <summary>
    /// Repository of Sports.
    /// </summary>
    public interface ISportsRepository : IRepository<Sports, Guid>
    {
    }
}
