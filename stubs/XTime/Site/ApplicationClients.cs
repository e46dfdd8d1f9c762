// Stands in for the maker's Site module application clients (IApplicationClientsAdminAppService and its data), which are not published.
using System;
using System.Threading.Tasks;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Application.Admin.Dtos;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.Site.Application
{
    /// <summary>
    /// A client application (mini program, site...) of a tenant (a table; rows are put in from outside).
    /// </summary>
    public class ApplicationClients : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        public Guid? TenantId { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// JSON text, e.g. {"PlatformAppId":"tt0123456789"}.
        /// </summary>
        public string Config { get; set; }
    }

    /// <summary>
    /// Reads application clients.
    /// </summary>
    public interface IApplicationClientsAdminAppService
    {
        /// <summary>
        /// The client with that id; null when there is none.
        /// </summary>
        Task<ApplicationClientsDto> GetAsync(Guid id);
    }

    /// <summary>
    /// <see cref="IApplicationClientsAdminAppService"/> over the ApplicationClients table.
    /// </summary>
    [ExposeServices(typeof(IApplicationClientsAdminAppService))]
    public class ApplicationClientsStandIn : IApplicationClientsAdminAppService, ITransientDependency
    {
        private readonly IRepository<ApplicationClients, Guid> _repository;

        public ApplicationClientsStandIn(IRepository<ApplicationClients, Guid> repository)
        {
            _repository = repository;
        }

        public async Task<ApplicationClientsDto> GetAsync(Guid id)
        {
            var client = await _repository.FirstOrDefaultAsync(x => x.Id == id).ConfigureAwait(false);
            if (client == null)
            {
                return null;
            }

            return new ApplicationClientsDto
            {
                Id = client.Id,
                Title = client.Title,
                Config = JsonHelper.Deserialize<ApplicationClientConfigDto>(client.Config) ?? new ApplicationClientConfigDto()
            };
        }
    }
}

namespace QuaviNia.XTime.Site.Application.Admin.Dtos
{
    /// <summary>
    /// An application client.
    /// </summary>
    public class ApplicationClientsDto
    {
        public Guid Id { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Never null; its members are null when the stored config lacks them.
        /// </summary>
        public ApplicationClientConfigDto Config { get; set; }
    }

    /// <summary>
    /// The settings of an application client.
    /// </summary>
    public class ApplicationClientConfigDto
    {
        /// <summary>
        /// The app id on the client's platform (WeChat / DouYin).
        /// </summary>
        public string PlatformAppId { get; set; }
    }
}
