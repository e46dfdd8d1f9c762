// Replaces Volo.Abp.Ddd.Application (not served on NuGet): the base of every application service.
using System;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Linq;
using Volo.Abp.MultiTenancy;
using Volo.Abp.ObjectMapping;
using Volo.Abp.Users;

namespace Volo.Abp.Application.Services
{
    /// <summary>
    /// Base of every application service. The registration factory sets <see cref="ServiceProvider"/>
    /// right after construction; the framework services are resolved from it on first use.
    /// </summary>
    public abstract class ApplicationService : IApplicationService
    {
        private IObjectMapper _objectMapper;
        private ICurrentUser _currentUser;
        private ICurrentTenant _currentTenant;
        private IAsyncQueryableExecuter _asyncExecuter;

        /// <summary>
        /// The provider of the scope that built this service (set by the registration factory).
        /// </summary>
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// The localization resource of the module (kept as data).
        /// </summary>
        protected Type LocalizationResource { get; set; }

        /// <summary>
        /// The module whose AutoMapper profiles map for this service (one mapper serves all modules).
        /// </summary>
        protected Type ObjectMapperContext { get; set; }

        /// <summary>
        /// Maps objects through the AutoMapper profiles.
        /// </summary>
        protected IObjectMapper ObjectMapper => _objectMapper ??= GetRequired<IObjectMapper>();

        /// <summary>
        /// The signed-in user of the request.
        /// </summary>
        protected ICurrentUser CurrentUser => _currentUser ??= GetRequired<ICurrentUser>();

        /// <summary>
        /// The ambient tenant.
        /// </summary>
        protected ICurrentTenant CurrentTenant => _currentTenant ??= GetRequired<ICurrentTenant>();

        /// <summary>
        /// Runs queries asynchronously when their provider can.
        /// </summary>
        protected IAsyncQueryableExecuter AsyncExecuter => _asyncExecuter ??= GetRequired<IAsyncQueryableExecuter>();

        private T GetRequired<T>()
        {
            if (ServiceProvider == null)
            {
                throw new InvalidOperationException(
                    $"{GetType().Name} was not built by the service provider, so ServiceProvider is not set.");
            }

            return ServiceProvider.GetRequiredService<T>();
        }
    }
}
