// Replaces Volo.Abp.Ddd.Domain (not served on NuGet): the base of the domain managers.
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Domain.Services
{
    /// <summary>
    /// Base of a domain manager; registered as transient by convention.
    /// </summary>
    public abstract class DomainService : ITransientDependency
    {
    }
}
