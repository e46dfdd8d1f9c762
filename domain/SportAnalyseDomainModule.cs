using Volo.Abp.Modularity;

namespace QuaviNia.XTime.SportAnalyse
{
    /// <summary>
    /// The SportAnalyse domain: entities, repositories and managers.
    /// </summary>
    public class SportAnalyseDomainModule : AbpModule
    {
    }
}
