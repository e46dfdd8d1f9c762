using System;
using System.Threading.Tasks;
using QuaviNia.XTime.SportAnalyse.VipCard.Admin.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// Staff-facing membership cards service.
    /// </summary>
    public interface IVipCardsAdminAppService : IApplicationService
    {
        /// <summary>
        /// One card with its rights config; throws when the card does not exist.
        /// </summary>
        Task<VipCardsDto> SelectAsync(Guid id);
    }
}
