using System;
using System.Collections.Generic;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Public;
using QuaviNia.XTime.SportAnalyse.VipCard.Config;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.VipCard.App.Dtos
{
    /// <summary>
    /// A card as a member sees it, with its category (group).
    /// </summary>
    public class VipCardsDto : EntityDto<Guid>
    {
        public Guid GroupId { get; set; }

        public string Title { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }

        public string Synopsis { get; set; }

        public decimal MarketPrice { get; set; }

        public decimal Price { get; set; }

        public int LimitBuyCount { get; set; }

        public CommonStatus Status { get; set; }

        /// <summary>
        /// The card's category; compares with a <see cref="VipCardCategory"/> through its Value.
        /// </summary>
        public VipCardsCagoryResponseDto Category { get; set; }

        public VipCardConfigDto RightsConfig { get; set; }
    }

    /// <summary>
    /// The category of a card: the card's own group (its GroupId).
    /// </summary>
    public class VipCardsCagoryResponseDto : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string Code { get; set; }

        public VipCardCategory Value { get; set; }

        public static implicit operator VipCardCategory(VipCardsCagoryResponseDto category) => category?.Value ?? default;

        public static implicit operator VipCardsCagoryResponseDto(VipCardCategory value) => new VipCardsCagoryResponseDto { Value = value };
    }

    /// <summary>
    /// A page of a user's cards, optionally of one status; cards of group <see cref="VipGroupId"/> come first.
    /// </summary>
    public class UserVipCardsPageRequestDto : PagedAndSortedResultRequestDto
    {
        public Guid UserId { get; set; }

        public UserVipCardStatus? Status { get; set; }

        public Guid? VipGroupId { get; set; }
    }

    /// <summary>
    /// A card a user holds.
    /// </summary>
    public class UserVipCardsPageResponseDto : EntityDto<Guid>
    {
        public Guid UserId { get; set; }

        /// <summary>
        /// The card (VipCards id).
        /// </summary>
        public Guid VipId { get; set; }

        public string VipNumber { get; set; }

        public UserVipCardStatus Status { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int MatchCount { get; set; }

        public bool IsAutoRenew { get; set; }

        public int RenewPeriod { get; set; }

        public decimal RenewPrice { get; set; }

        public string TenpayContractCode { get; set; }

        public string TenpayContractId { get; set; }
    }

    /// <summary>
    /// A card group with its cards.
    /// </summary>
    public class VipCardListResponseDto : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string Code { get; set; }

        public List<VipCardListResponseDtoVipCards> Cards { get; set; }
    }

    /// <summary>
    /// A card of a card group list.
    /// </summary>
    public class VipCardListResponseDtoVipCards : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string ICO { get; set; }

        public decimal MarketPrice { get; set; }

        public decimal Price { get; set; }
    }
}
