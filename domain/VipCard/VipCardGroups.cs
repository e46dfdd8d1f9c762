using System;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Public;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// A group (package) of membership cards.
    /// </summary>
    public class VipCardGroups : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected VipCardGroups()
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The sport.
        /// </summary>
        public Guid SportId { get; set; }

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
        /// Code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Sort order, highest first.
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// The card kind of the group.
        /// </summary>
        public VipCardCategory Value { get; set; }
    }

    /// <summary>
    /// Repository of VipCardGroups.
    /// </summary>
    public interface IVipCardGroupsRepository : IRepository<VipCardGroups, Guid>
    {
    }
}
