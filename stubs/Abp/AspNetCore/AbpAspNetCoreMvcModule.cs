// Replaces Volo.Abp.AspNetCore.Mvc (not served on NuGet): the web module that serves the application services.
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Newtonsoft.Json;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;
using Volo.Abp.Uow;

namespace Volo.Abp.AspNetCore.Mvc
{
    /// <summary>
    /// MVC with the application services as controllers (routes: <see cref="ApplicationServiceRouteConvention"/>),
    /// JSON through Newtonsoft (camelCase, enums as numbers, reference loops ignored; request members typed object arrive as JSON tokens), one unit of work per call, errors as JSON,
    /// the "Bearer {user id}" sign-in and "any named policy = signed-in user".
    /// The pipeline is added by the host: <c>context.GetApplicationBuilder().UseAbpAutoApi()</c>.
    /// </summary>
    [DependsOn(typeof(AbpDddApplicationModule), typeof(AbpAutoMapperModule))]
    public class AbpAspNetCoreMvcModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            IServiceCollection services = context.Services;
            ApplicationServiceTypeList types = ApplicationServiceTypeList.From(services);

            services.AddControllers(options =>
                {
                    options.Conventions.Add(new ApplicationServiceRouteConvention());
                    options.Filters.Add<AbpExceptionFilter>();
                    options.Filters.Add<UnitOfWorkActionFilter>();
                })
                .ConfigureApplicationPartManager(manager => manager.FeatureProviders.Add(new ApplicationServiceControllerFeatureProvider(types)))
                .AddNewtonsoftJson(options => options.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore);
            services.Replace(ServiceDescriptor.Transient<IControllerActivator, ApplicationServiceControllerActivator>());

            services.AddAuthentication(UserIdBearerAuthenticationHandler.SchemeName)
                .AddScheme<AuthenticationSchemeOptions, UserIdBearerAuthenticationHandler>(UserIdBearerAuthenticationHandler.SchemeName, null);
            services.AddAuthorization();
            services.Replace(ServiceDescriptor.Singleton<IAuthorizationPolicyProvider, SignedInUserPolicyProvider>());
        }
    }
}
