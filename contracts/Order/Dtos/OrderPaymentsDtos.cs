using System;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Order.Dtos
{
    /// <summary>
    /// The order fields the order DTOs share.
    /// </summary>
    public class OrdersBaseDto : EntityDto<Guid>
    {
        public string No { get; set; }

        public OrderCategory Category { get; set; }

        public Guid GoodsId { get; set; }

        /// <summary>
        /// For a single-match order, the match id as text.
        /// </summary>
        public string AdditionalInfo { get; set; }

        public int Count { get; set; }

        public decimal TotalAmount { get; set; }

        public decimal TotalPayMoney { get; set; }

        public OrderStatus Status { get; set; }

        public PaymentStatus PaymentStatus { get; set; }

        public DateTime? PayDate { get; set; }

        public DateTime? FinishTime { get; set; }

        public DateTime CreationTime { get; set; }
    }

    /// <summary>
    /// A team or section of an order's match.
    /// </summary>
    public class OrdersMatchItemDto : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string ICO { get; set; }
    }

    /// <summary>
    /// A payment of an order.
    /// </summary>
    public class OrderPaymentsDto : EntityDto<Guid>
    {
    }

    /// <summary>
    /// A new order payment.
    /// </summary>
    public class OrderPaymentsCreateDto
    {
    }

    /// <summary>
    /// Changes to an order payment.
    /// </summary>
    public class OrderPaymentsUpdateDto
    {
    }
}
