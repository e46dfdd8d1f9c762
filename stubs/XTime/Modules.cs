// Stands in for the module classes of the maker's other modules (Module, Site, Tenpay, DouYin API, ScheduledTask, Spider), which are not published.
using Volo.Abp.Modularity;

namespace QuaviNia.XTime.Module
{
    /// <summary>
    /// The maker's Module application module (empty).
    /// </summary>
    public class ModuleApplicationModule : AbpModule
    {
    }
}

namespace QuaviNia.XTime.Site
{
    /// <summary>
    /// The maker's Site application module (empty; its stand-in services register by convention).
    /// </summary>
    public class SiteApplicationModule : AbpModule
    {
    }
}

namespace QuaviNia.XTime.Wechat.Tenpay
{
    /// <summary>
    /// The maker's WeChat Pay application module (empty).
    /// </summary>
    public class TenpayApplicationModule : AbpModule
    {
    }
}

namespace QuaviNia.XTime.DouYin.API
{
    /// <summary>
    /// The maker's DouYin API application module (empty).
    /// </summary>
    public class APIApplicationModule : AbpModule
    {
    }
}

namespace QuaviNia.XTime.ScheduledTask
{
    /// <summary>
    /// The maker's scheduled-task application module (empty).
    /// </summary>
    public class ScheduledTaskApplicationModule : AbpModule
    {
    }
}

namespace QuaviNia.XTime.Spider
{
    /// <summary>
    /// The maker's spider application module (empty).
    /// </summary>
    public class SpiderApplicationModule : AbpModule
    {
    }
}
