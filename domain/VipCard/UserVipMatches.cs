using System;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// A single match a user bought.
    /// </summary>
    public class UserVipMatches : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        /// <summary>
        /// A new row with a new id (also used by EF and AutoMapper).
        /// </summary>
        public UserVipMatches()
            : base(Guid.NewGuid())
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The site.
        /// </summary>
        public Guid? SiteId { get; set; }

        /// <summary>
        /// The channel.
        /// </summary>
        public Guid ChannelId { get; set; }

        /// <summary>
        /// The order (Orders.Id).
        /// </summary>
        public Guid OrderId { get; set; }

        /// <summary>
        /// The user.
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// The card bought (VipCards.Id).
        /// </summary>
        public Guid CardId { get; set; }

        /// <summary>
        /// The match (Matches.Id).
        /// </summary>
        public Guid MatchId { get; set; }
    }

    /// <summary>
    /// Repository of UserVipMatches.
    /// </summary>
    public interface IUserVipMatchesRepository : IRepository<UserVipMatches, Guid>
    {
    }
}
