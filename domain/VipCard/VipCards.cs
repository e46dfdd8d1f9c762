using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Public;
using QuaviNia.XTime.SportAnalyse.VipCard.Config;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// A membership card on sale.
    /// </summary>
    public class VipCards : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected VipCards()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public VipCards(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The card group (VipCardGroups.Id).
        /// </summary>
        public Guid GroupId { get; set; }

        /// <summary>
        /// The sport, taken from the group on creation.
        /// </summary>
        public Guid SportId { get; set; }

        /// <summary>
        /// The channel, taken from the group on creation.
        /// </summary>
        public Guid ChannelId { get; set; }

        /// <summary>
        /// The section a card is limited to.
        /// </summary>
        public Guid? SectionId { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Logo.
        /// </summary>
        public string ICO { get; set; }

        /// <summary>
        /// Synopsis.
        /// </summary>
        public string Synopsis { get; set; }

        /// <summary>
        /// Default card.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Background colour.
        /// </summary>
        public string BackGroundColor { get; set; }

        /// <summary>
        /// Background image.
        /// </summary>
        public string BackGroundImage { get; set; }

        /// <summary>
        /// Market price.
        /// </summary>
        public decimal MarketPrice { get; set; }

        /// <summary>
        /// Price.
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// The rights: JSON of VipCardConfig.
        /// </summary>
        public string RightsConfig { get; set; }

        /// <summary>
        /// Sort order, highest first.
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// Level.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Kind (equals VipCardGroups.Value of its kind).
        /// </summary>
        public VipCardCategory Category { get; set; }

        /// <summary>
        /// Whether it is on sale.
        /// </summary>
        public CommonStatus Status { get; set; }

        /// <summary>
        /// How many one user may buy.
        /// </summary>
        public int LimitBuyCount { get; set; }

        /// <summary>
        /// The rights text, from RightsConfig.
        /// </summary>
        [NotMapped]
        public string Rights => GetRightsConfig<VipCardConfig>()?.Rights;

        /// <summary>
        /// The equity entries, from RightsConfig.
        /// </summary>
        [NotMapped]
        public List<VipCardEquityConfig> EquityConfigs => GetRightsConfig<VipCardConfig>()?.EquityConfigs;

        /// <summary>
        /// The rights read from the JSON in <see cref="RightsConfig"/>; default when it is empty.
        /// </summary>
        public T GetRightsConfig<T>()
        {
            return JsonHelper.Deserialize<T>(RightsConfig);
        }
    }

    /// <summary>
    /// Repository of VipCards.
    /// </summary>
    public interface IVipCardsRepository : IRepository<VipCards, Guid>
    {
    }
}
