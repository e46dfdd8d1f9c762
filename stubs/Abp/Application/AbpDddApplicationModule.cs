// Replaces Volo.Abp.Ddd.Application (not served on NuGet): its module, and the registration of application services.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Volo.Abp.Application.Services;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Linq;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Users;

namespace Volo.Abp.Application
{
    /// <summary>
    /// Registers every application service (see <see cref="ApplicationServiceConventionalRegistrar"/>) and the
    /// services they use: current user, current tenant, data filter, async query executer.
    /// </summary>
    public class AbpDddApplicationModule : AbpModule
    {
        public override void PreConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddConventionalRegistrar(new ApplicationServiceConventionalRegistrar());
        }

        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddHttpContextAccessor();
            context.Services.TryAddSingleton<ICurrentUser, CurrentUser>();
            context.Services.TryAddSingleton<ICurrentTenant, CurrentTenant>();
            context.Services.TryAddSingleton<IDataFilter, DataFilter>();
            context.Services.TryAddSingleton<IAsyncQueryableExecuter, AsyncQueryableExecuter>();
        }
    }

    /// <summary>
    /// Registers each non-abstract <see cref="ApplicationService"/> subclass as transient, as itself and as each
    /// interface it implements that extends <see cref="IApplicationService"/>. The factory builds it with
    /// ActivatorUtilities and then sets its ServiceProvider. The types are also recorded for the auto API.
    /// </summary>
    public class ApplicationServiceConventionalRegistrar : ConventionalRegistrarBase
    {
        public override void AddType(IServiceCollection services, Type type)
        {
            if (!type.IsClass || type.IsAbstract || type.IsGenericTypeDefinition
                || !typeof(ApplicationService).IsAssignableFrom(type) || IsConventionalRegistrationDisabled(type))
            {
                return;
            }

            ObjectFactory factory = ActivatorUtilities.CreateFactory(type, Type.EmptyTypes);
            services.AddTransient(type, provider =>
            {
                ApplicationService service = (ApplicationService)factory(provider, null);
                service.ServiceProvider = provider;
                return service;
            });

            foreach (Type serviceType in type.GetInterfaces()
                .Where(i => i != typeof(IApplicationService) && typeof(IApplicationService).IsAssignableFrom(i)))
            {
                services.AddTransient(serviceType, provider => provider.GetRequiredService(type));
            }

            ApplicationServiceTypeList.From(services).Add(type);
        }
    }

    /// <summary>
    /// The application service classes registered so far (one list per service collection).
    /// </summary>
    public class ApplicationServiceTypeList : List<Type>
    {
        /// <summary>
        /// The list kept in <paramref name="services"/>, added on first use.
        /// </summary>
        public static ApplicationServiceTypeList From(IServiceCollection services)
        {
            ApplicationServiceTypeList types = services.GetSingletonInstanceOrNull<ApplicationServiceTypeList>();
            if (types == null)
            {
                types = new ApplicationServiceTypeList();
                services.AddSingleton(types);
            }

            return types;
        }
    }
}
