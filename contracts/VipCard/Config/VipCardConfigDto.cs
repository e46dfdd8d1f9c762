namespace QuaviNia.XTime.SportAnalyse.VipCard.Config
{
    /// <summary>
    /// A card's rights config as DTOs carry it (read from VipCards.RightsConfig).
    /// </summary>
    public class VipCardConfigDto : VipCardConfig
    {
    }
}
