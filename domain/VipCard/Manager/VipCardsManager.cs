/*
 * Builds a new VipCards entity inside a card group. The group is loaded through the repository
 * given to the constructor, and its SportId and ChannelId are copied onto the card, so a new card
 * carries its group's sport and channel. Every other field is taken from the arguments as passed,
 * except the rights object, which is turned into a JSON string, or null when none is given. The
 * card gets a fresh id and is not inserted here, so saving it is left to the caller.
 */
using System;
using System.Threading.Tasks;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Public;
using QuaviNia.XTime.SportAnalyse.VipCard.Config;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.VipCard.Manager
{
    /// <summary>
    /// Builds membership cards.
    /// </summary>
    public class VipCardsManager : DomainService
    {
        /// <summary>
        /// The only source of group data this manager reads; it is set once by the constructor.
        /// </summary>
        private readonly IVipCardGroupsRepository _vipCardGroupsRepository;

        /// <summary>
        /// Reads the group of a new card.
        /// </summary>
        public VipCardsManager(IVipCardGroupsRepository vipCardGroupsRepository)
        {
            _vipCardGroupsRepository = vipCardGroupsRepository;
        }

        /// <summary>
        /// A new card of group <paramref name="groupId"/>, which gives its SportId and ChannelId (EntityNotFoundException when
        /// there is no such group); <paramref name="rightsConfig"/> is stored as JSON.
        /// </summary>
        public virtual async Task<VipCards> CreateAsync(Guid? tenantId, Guid groupId, string title, string code, string ico, string synopsis,
            bool isDefault, string backGroundColor, string backGroundImage, decimal marketPrice, decimal price, VipCardConfig rightsConfig,
            int sort, int level, VipCardCategory category, CommonStatus status, int limitBuyCount)
        {
            // The group is loaded before anything is built, so a missing group ends the call with
            // the exception and creates no card. ConfigureAwait(false) lets the rest run without
            // returning to the caller's context.
            var group = await _vipCardGroupsRepository.GetAsync(groupId).ConfigureAwait(false);
            // Only SportId and ChannelId come from the group; Category is copied from the argument
            // as given.
            return new VipCards(Guid.NewGuid())
            {
                TenantId = tenantId,
                GroupId = groupId,
                SportId = group.SportId,
                ChannelId = group.ChannelId,
                Title = title,
                Code = code,
                ICO = ico,
                Synopsis = synopsis,
                IsDefault = isDefault,
                BackGroundColor = backGroundColor,
                BackGroundImage = backGroundImage,
                MarketPrice = marketPrice,
                Price = price,
                RightsConfig = rightsConfig == null ? null : JsonHelper.SerializeObject(rightsConfig),
                Sort = sort,
                Level = level,
                Category = category,
                Status = status,
                LimitBuyCount = limitBuyCount
            };
        }
    }
}
