using System;
using QuaviNia.XTime.SportAnalyse.Dtos;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Order.Dtos;
using QuaviNia.XTime.SportAnalyse.VipCard.App.Dtos;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Order.App.Dtos
{
    /// <summary>
    /// A new order.
    /// </summary>
    public class OrdersCreateRequestDto
    {
        public OrderCategory Category { get; set; }

        public Guid ChannelId { get; set; }

        public Guid GoodsId { get; set; }

        public string AdditionalInfo { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// Used as the total only for a redemption code order; a card order is charged card price times count.
        /// </summary>
        public decimal TotalAmount { get; set; }

        public string InviterCode { get; set; }
    }

    /// <summary>
    /// The order just created.
    /// </summary>
    public class OrdersCreateResponseDto : OrdersBaseDto
    {
    }

    /// <summary>
    /// One order of the signed-in user, with its card and match.
    /// </summary>
    public class OrdersDto : OrdersBaseDto
    {
        public VipCardsDto VipCard { get; set; }

        public OrdersPageResponseDtoMatches Match { get; set; }
    }

    /// <summary>
    /// The match of an order.
    /// </summary>
    public class OrdersPageResponseDtoMatches : EntityDto<Guid>
    {
        public OrdersMatchItemDto HomeTeam { get; set; }

        public OrdersMatchItemDto VisitingTeam { get; set; }

        public OrdersMatchItemDto Section { get; set; }
    }

    /// <summary>
    /// A match mapped for an order.
    /// </summary>
    public class OrdersDtoMatches : EntityDto<Guid>
    {
    }

    /// <summary>
    /// A page of the signed-in user's membership card orders in a channel.
    /// </summary>
    public class OrdersVipCardCategoryPageRequestDto : PageRequestDto
    {
        public Guid ChannelId { get; set; }
    }

    /// <summary>
    /// A membership card order with its card and match.
    /// </summary>
    public class OrdersVipCardCategoryPageResponseDto : OrdersBaseDto
    {
        public VipCardsDto Goods { get; set; }

        public OrdersPageResponseDtoMatches Match { get; set; }
    }

    /// <summary>
    /// A page of the signed-in user's reward or recharge orders in a channel.
    /// </summary>
    public class OrdersRewardCategoryPageRequestDto : PageRequestDto
    {
        public Guid ChannelId { get; set; }

        public OrderStatus? Status { get; set; }
    }

    /// <summary>
    /// A reward or recharge order.
    /// </summary>
    public class OrdersRewardCategoryPageResponseDto : OrdersBaseDto
    {
    }
}
