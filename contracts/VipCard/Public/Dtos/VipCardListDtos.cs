/*
 * Carries the VIP card list answer to callers: a card group of a channel, with its title, code and
 * VipCardCategory value, holding the list of its cards, each with display text, colours, image,
 * both prices and its own category. Both types get a Guid Id from EntityDto<Guid>.
 */
using System;
using System.Collections.Generic;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.VipCard.Public.Dtos
{
    /// <summary>
    /// A card group of a channel with its cards.
    /// </summary>
    public class VipCardListResponseDto : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string Code { get; set; }

        public VipCardCategory Value { get; set; }

        /// <summary>
        /// Null unless filled in, since no empty list is created here.
        /// </summary>
        public List<VipCardListResponseDtoVipCards> Cards { get; set; }
    }

    /// <summary>
    /// A card of a card group list.
    /// </summary>
    public class VipCardListResponseDtoVipCards : EntityDto<Guid>
    {
        public string Title { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }

        public string Synopsis { get; set; }

        public bool IsDefault { get; set; }

        public string BackGroundColor { get; set; }

        public string BackGroundImage { get; set; }

        public decimal MarketPrice { get; set; }

        public decimal Price { get; set; }

        public VipCardCategory Category { get; set; }
    }
}
