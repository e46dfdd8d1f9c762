using System.Collections.Generic;
using QuaviNia.XTime.SportAnalyse.Enum;

namespace QuaviNia.XTime.SportAnalyse.VipCard.Config
{
    /// <summary>
    /// The rights of a membership card (stored as JSON in VipCards.RightsConfig).
    /// </summary>
    public class VipCardConfig
    {
        /// <summary>
        /// The play types the card unlocks.
        /// </summary>
        public List<PlayType> PlayTypes { get; set; } = new List<PlayType>();

        /// <summary>
        /// The rights text shown with the card.
        /// </summary>
        public string Rights { get; set; }

        /// <summary>
        /// The equity entries of the card.
        /// </summary>
        public List<VipCardEquityConfig> EquityConfigs { get; set; }

        /// <summary>
        /// The inviters' commissions.
        /// </summary>
        public VipCardDistributionConfig Distribution { get; set; }
    }

    /// <summary>
    /// One equity entry of a card.
    /// </summary>
    public class VipCardEquityConfig
    {
        /// <summary>
        /// The kind of the entry.
        /// </summary>
        public VipCardConfigEquityType Equity { get; set; }
    }

    /// <summary>
    /// The commission rules of a card, one per inviter layer.
    /// </summary>
    public class VipCardDistributionConfig
    {
        /// <summary>
        /// The rules; the first one of a layer applies.
        /// </summary>
        public List<VipCardDistributionConfigItem> Configs { get; set; }
    }

    /// <summary>
    /// The commission of the inviters of one layer.
    /// </summary>
    public class VipCardDistributionConfigItem
    {
        /// <summary>
        /// The inviter layer (1 = direct inviter).
        /// </summary>
        public int Layer { get; set; }

        /// <summary>
        /// How <see cref="Value"/> is read.
        /// </summary>
        public DistributionProportionType Type { get; set; }

        /// <summary>
        /// A rate scaled by 10000, or an amount scaled by 100.
        /// </summary>
        public decimal Value { get; set; }
    }
}
