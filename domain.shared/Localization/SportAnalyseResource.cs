namespace QuaviNia.XTime.SportAnalyse.Localization
{
    /// <summary>
    /// The localization resource of the SportAnalyse services.
    /// </summary>
    public class SportAnalyseResource
    {
    }
}
