using System;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// A card a user bought.
    /// </summary>
    public class UserVipCards : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected UserVipCards()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public UserVipCards(Guid id)
            : base(id)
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
        /// The card (VipCards.Id).
        /// </summary>
        public Guid VipCardId { get; set; }

        /// <summary>
        /// Start of validity.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// End of validity.
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// State.
        /// </summary>
        public UserVipCardStatus Status { get; set; }

        /// <summary>
        /// Renewed automatically.
        /// </summary>
        public bool IsAutoRenew { get; set; }

        /// <summary>
        /// Matches left.
        /// </summary>
        public int MatchCount { get; set; }

        /// <summary>
        /// Renewal period.
        /// </summary>
        public int RenewPeriod { get; set; }

        /// <summary>
        /// Renewal price.
        /// </summary>
        public decimal RenewPrice { get; set; }

        /// <summary>
        /// Membership number.
        /// </summary>
        public string VipNumber { get; set; }

        /// <summary>
        /// WeChat Pay contract code.
        /// </summary>
        public string TenpayContractCode { get; set; }

        /// <summary>
        /// WeChat Pay contract id.
        /// </summary>
        public string TenpayContractId { get; set; }
    }

    /// <summary>
    /// Repository of UserVipCards.
    /// </summary>
    public interface IUserVipCardsRepository : IRepository<UserVipCards, Guid>
    {
    }
}
