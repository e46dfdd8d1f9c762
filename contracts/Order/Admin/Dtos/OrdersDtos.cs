using System;
using System.Collections.Generic;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Order.Dtos;
using QuaviNia.XTime.SportAnalyse.VipCard.Config;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Order.Admin.Dtos
{
    /// <summary>
    /// One order.
    /// </summary>
    public class OrdersDto : OrdersBaseDto
    {
    }

    /// <summary>
    /// A page of membership card orders, optionally of one buyer, payment state and card category.
    /// </summary>
    public class OrdersPageRequestDto : PagedAndSortedResultRequestDto
    {
        public Guid? UserId { get; set; }

        public PaymentStatus? PayState { get; set; }

        public VipCardCategory? Category { get; set; }
    }

    /// <summary>
    /// A membership card order with its card's rights and its match.
    /// </summary>
    public class OrdersPageResponseDto : OrdersBaseDto
    {
        public OrdersPageResponseDtoGoods Goods { get; set; } = new OrdersPageResponseDtoGoods();

        public OrdersPageResponseDtoMatches Match { get; set; }
    }

    /// <summary>
    /// The card an order bought.
    /// </summary>
    public class OrdersPageResponseDtoGoods
    {
        public string Rights { get; set; }

        public List<VipCardEquityConfig> EquityConfigs { get; set; }

        public VipCardCategory Category { get; set; }
    }

    /// <summary>
    /// The match of an order.
    /// </summary>
    public class OrdersPageResponseDtoMatches : EntityDto<Guid>
    {
        public OrdersPageResponseDtoTeam HomeTeam { get; set; }

        public OrdersPageResponseDtoTeam VisitingTeam { get; set; }

        public OrdersPageResponseDtoSection Section { get; set; }
    }

    /// <summary>
    /// A team of an order's match.
    /// </summary>
    public class OrdersPageResponseDtoTeam : OrdersMatchItemDto
    {
    }

    /// <summary>
    /// The section of an order's match.
    /// </summary>
    public class OrdersPageResponseDtoSection : OrdersMatchItemDto
    {
    }

    /// <summary>
    /// A match mapped for an order.
    /// </summary>
    public class OrdersDtoMatches : EntityDto<Guid>
    {
    }

    /// <summary>
    /// The order a distribution commission is computed for.
    /// </summary>
    public class OrdersCommisionDto
    {
        /// <summary>
        /// The buyer.
        /// </summary>
        public Guid? CreatorId { get; set; }

        public Guid GoodsId { get; set; }

        public decimal TotalPayMoney { get; set; }
    }
}
