// Replaces Volo.Abp.AspNetCore's hosting extensions (not served on NuGet): start the module application in a web host.
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;

namespace Microsoft.AspNetCore.Builder
{
    /// <summary>
    /// Program.cs calls: <c>await builder.AddApplicationAsync&lt;HostModule&gt;();</c>, then after Build()
    /// <c>await app.InitializeApplicationAsync();</c>. The host module's OnApplicationInitialization calls
    /// <c>context.GetApplicationBuilder().UseAbpAutoApi();</c>.
    /// </summary>
    public static class AbpApplicationHostingExtensions
    {
        /// <summary>
        /// Loads <typeparamref name="TStartupModule"/> and its dependencies and runs their ConfigureServices.
        /// </summary>
        public static async Task<IAbpApplicationWithExternalServiceProvider> AddApplicationAsync<TStartupModule>(this WebApplicationBuilder builder)
            where TStartupModule : IAbpModule
        {
            builder.Services.AddObjectAccessor<IApplicationBuilder>();
            return await builder.Services.AddApplicationAsync<TStartupModule>(options =>
            {
                options.ApplicationName = builder.Environment.ApplicationName;
                options.Environment = builder.Environment.EnvironmentName;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the modules' OnApplicationInitialization (and shuts them down when the host stops).
        /// </summary>
        public static async Task InitializeApplicationAsync(this IApplicationBuilder app)
        {
            app.ApplicationServices.GetRequiredService<ObjectAccessor<IApplicationBuilder>>().Value = app;
            IAbpApplicationWithExternalServiceProvider application = app.ApplicationServices.GetRequiredService<IAbpApplicationWithExternalServiceProvider>();
            app.ApplicationServices.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping.Register(() => application.Shutdown());
            await application.InitializeAsync(app.ApplicationServices).ConfigureAwait(false);
        }

        /// <summary>
        /// The web application being initialized.
        /// </summary>
        public static IApplicationBuilder GetApplicationBuilder(this ApplicationInitializationContext context)
        {
            return context.ServiceProvider.GetRequiredService<IObjectAccessor<IApplicationBuilder>>().Value;
        }

        /// <summary>
        /// Routing, authentication, authorization and the application-service endpoints.
        /// </summary>
        public static IApplicationBuilder UseAbpAutoApi(this IApplicationBuilder app)
        {
            app.UseRouting();
            app.UseAuthentication();
            app.UseAuthorization();
            app.UseEndpoints(endpoints => endpoints.MapControllers());
            return app;
        }
    }
}
