using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.VipCard.Manager
{
    /// <summary>
    /// Builds the single matches users bought.
    /// </summary>
    public class UserVipMatchesManager : DomainService
    {
        /// <summary>
        /// The match <paramref name="matchId"/> bought by <paramref name="userId"/> with card <paramref name="cardId"/> in order <paramref name="orderId"/>.
        /// </summary>
        public virtual Task<UserVipMatches> CreateAsync(Guid? tenantId, Guid? siteId, Guid channelId, Guid orderId, Guid userId, Guid cardId, Guid matchId)
        {
            var match = new UserVipMatches
            {
                TenantId = tenantId,
                SiteId = siteId,
                ChannelId = channelId,
                OrderId = orderId,
                UserId = userId,
                CardId = cardId,
                MatchId = matchId
            };
            return Task.FromResult(match);
        }
    }
}
