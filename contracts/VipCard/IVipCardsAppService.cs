using System.Collections.Generic;
using System.Threading.Tasks;
using QuaviNia.XTime.SportAnalyse.VipCard.App.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// Member-facing membership cards service.
    /// </summary>
    public interface IVipCardsAppService : IApplicationService
    {
        /// <summary>
        /// Checks the price and promotion of a card about to be ordered, given the promotion codes of the
        /// user's earlier orders of it; returns the card to charge (never null).
        /// </summary>
        Task<VipCardsDto> CheckVipCards(VipCardsDto card, List<string> promotionCodesOfEarlierOrders);
    }
}
