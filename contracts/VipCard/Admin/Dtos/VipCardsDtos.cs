using System;
using QuaviNia.XTime.SportAnalyse.Dtos;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Public;
using QuaviNia.XTime.SportAnalyse.VipCard.Config;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.VipCard.Admin.Dtos
{
    /// <summary>
    /// A page of one sport's cards, optionally of one status and group, by title keyword.
    /// </summary>
    public class VipCardsPageRequestDto : PageRequestDto
    {
        public Guid SportId { get; set; }

        public CommonStatus? Status { get; set; }

        public Guid? GroupId { get; set; }

        public string Keyword { get; set; }
    }

    /// <summary>
    /// A card in a page, with its group.
    /// </summary>
    public class VipCardsPageResponseDto : EntityDto<Guid>
    {
        public string Title { get; set; }

        public bool IsDefault { get; set; }

        public string ICO { get; set; }

        public decimal MarketPrice { get; set; }

        public decimal Price { get; set; }

        public string Synopsis { get; set; }

        public VipCardsPageResponseDtoGroup Group { get; set; }
    }

    /// <summary>
    /// The group of a card in a page.
    /// </summary>
    public class VipCardsPageResponseDtoGroup : EntityDto<Guid>
    {
        public string Title { get; set; }
    }

    /// <summary>
    /// A new card.
    /// </summary>
    public class VipCardsCreateDto
    {
        public Guid GroupId { get; set; }

        public string Title { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }

        public string Synopsis { get; set; }

        public bool IsDefault { get; set; }

        public string BackGroundColor { get; set; }

        public string BackGroundImage { get; set; }

        public decimal MarketPrice { get; set; }

        public decimal Price { get; set; }

        public VipCardConfig RightsConfig { get; set; }

        public int Sort { get; set; }

        public int Level { get; set; }

        /// <summary>
        /// The card's category (the name is as the callers spell it).
        /// </summary>
        public VipCardCategory Categroy { get; set; }

        public CommonStatus Status { get; set; }

        /// <summary>
        /// How many times one user may buy the card; 0 for no limit.
        /// </summary>
        public int LimitBuyCount { get; set; }
    }

    /// <summary>
    /// The card just created.
    /// </summary>
    public class VipCardsCreateResponseDto : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string Code { get; set; }
    }

    /// <summary>
    /// One card with its rights config.
    /// </summary>
    public class VipCardsDto : EntityDto<Guid>
    {
        public Guid GroupId { get; set; }

        public string Title { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }

        public decimal MarketPrice { get; set; }

        public decimal Price { get; set; }

        public VipCardCategory Category { get; set; }

        public CommonStatus Status { get; set; }

        public VipCardConfigDto RightsConfig { get; set; }
    }

    /// <summary>
    /// A page of one sport's card groups, optionally of one status, by title keyword.
    /// </summary>
    public class VipCardGroupsPageRequestDto : PageRequestDto
    {
        public Guid SportId { get; set; }

        public CommonStatus? Status { get; set; }

        public string Keyword { get; set; }
    }

    /// <summary>
    /// A card group in a page.
    /// </summary>
    public class VipCardGroupsPageResponseDto : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string Code { get; set; }

        public VipCardCategory Value { get; set; }

        public CommonStatus Status { get; set; }
    }
}
