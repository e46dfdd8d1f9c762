// Stands in for two repositories of the maker's Site and Module modules that the files inject but never call.
using Volo.Abp.DependencyInjection;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// The channels repository (injected only; no members are used).
    /// </summary>
    public interface IChannelsRepository
    {
    }

    /// <summary>
    /// Empty <see cref="IChannelsRepository"/>.
    /// </summary>
    public class ChannelsRepository : IChannelsRepository, ITransientDependency
    {
    }
}

namespace QuaviNia.XTime.Module.Module
{
    /// <summary>
    /// The modules repository (injected only; no members are used).
    /// </summary>
    public interface IModulesRepository
    {
    }

    /// <summary>
    /// Empty <see cref="IModulesRepository"/>.
    /// </summary>
    public class ModulesRepository : IModulesRepository, ITransientDependency
    {
    }
}
