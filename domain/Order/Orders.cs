using System;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Order
{
    /// <summary>
    /// An order of a user (the creator).
    /// </summary>
    public class Orders : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected Orders()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public Orders(Guid id)
            : base(id)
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
        /// The site.
        /// </summary>
        public Guid? SiteId { get; set; }

        /// <summary>
        /// What is bought.
        /// </summary>
        public OrderCategory Category { get; set; }

        /// <summary>
        /// The goods (VipCards.Id for cards).
        /// </summary>
        public Guid GoodsId { get; set; }

        /// <summary>
        /// Extra data: the match id for single-match passes.
        /// </summary>
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Quantity.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Total amount.
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Amount to pay.
        /// </summary>
        public decimal TotalPayMoney { get; set; }

        /// <summary>
        /// The order number (unique text, sent to the payment providers).
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// State of the order.
        /// </summary>
        public OrderStatus Status { get; set; }

        /// <summary>
        /// Whether it is paid.
        /// </summary>
        public PaymentStatus PaymentStatus { get; set; }

        /// <summary>
        /// The promotion code used.
        /// </summary>
        public string PromotionCode { get; set; }

        /// <summary>
        /// The inviter's code.
        /// </summary>
        public string InviterCode { get; set; }

        /// <summary>
        /// When it was paid.
        /// </summary>
        public DateTime? PayDate { get; set; }

        /// <summary>
        /// When it was finished.
        /// </summary>
        public DateTime? FinishTime { get; set; }

        /// <summary>
        /// The payment (Site Payments.Id) it was paid through.
        /// </summary>
        public Guid? PaymentId { get; set; }

        /// <summary>
        /// The provider's transaction id.
        /// </summary>
        public string TransactionId { get; set; }
    }

    /// <summary>
    /// Repository of Orders.
    /// </summary>
    public interface IOrdersRepository : IRepository<Orders, Guid>
    {
    }
}
