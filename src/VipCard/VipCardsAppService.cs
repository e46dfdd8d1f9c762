using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp;
using QuaviNia.XTime.SportAnalyse.Public;
using QuaviNia.XTime.SportAnalyse.VipCard.App.Dtos;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// 会员卡（用户端）
    /// </summary>
    public class VipCardsAppService : SportAnalyseAppService, IVipCardsAppService
    {
        /// <summary>
        /// 商品价格，商品优惠检查: the card must be on sale and, where its LimitBuyCount is set, the user's earlier
        /// orders of it must not have reached it; returns the card with the price to charge.
        /// </summary>
        /// <exception cref="UserFriendlyException">The card is not on sale, or its buy limit is reached.</exception>
        public virtual Task<VipCardsDto> CheckVipCards(VipCardsDto card, List<string> promotionCodesOfEarlierOrders)
        {
            if (card.Status != CommonStatus.Normal)
            {
                throw new UserFriendlyException($"VipCard {card.Title} is not on sale");
            }
            if (card.LimitBuyCount > 0 && promotionCodesOfEarlierOrders != null && promotionCodesOfEarlierOrders.Count >= card.LimitBuyCount)
            {
                throw new UserFriendlyException($"VipCard {card.Title} may be bought {card.LimitBuyCount} times only");
            }
            return Task.FromResult(card);
        }
    }
}
