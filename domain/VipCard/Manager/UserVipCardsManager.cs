using System;
using System.Threading.Tasks;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Order;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.VipCard.Manager
{
    /// <summary>
    /// Builds the cards users bought.
    /// </summary>
    public class UserVipCardsManager : DomainService
    {
        /// <summary>
        /// The active card the paid <paramref name="order"/> bought: card = the order's goods, user = its creator, tenant = its tenant.
        /// No card member names a duration, so it lasts one month per unit bought (order.Count, at least one), from now.
        /// </summary>
        public virtual Task<UserVipCards> CreateAsync(Orders order)
        {
            var now = DateTime.Now;
            var card = new UserVipCards(Guid.NewGuid())
            {
                TenantId = order.TenantId,
                UserId = order.CreatorId ?? Guid.Empty,
                VipCardId = order.GoodsId,
                StartTime = now,
                EndDate = now.AddMonths(Math.Max(order.Count, 1)),
                Status = UserVipCardStatus.Active
            };
            return Task.FromResult(card);
        }
    }
}
