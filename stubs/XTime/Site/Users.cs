// Stands in for the maker's Site module user pieces (login providers, inviter relationships), which are not published.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.User.Admin.Dtos;
using QuaviNia.XTime.Site.User.Dtos;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Users;

namespace QuaviNia.XTime.Site.User
{
    /// <summary>
    /// A user's account on a client platform (a table; rows are put in from outside).
    /// </summary>
    public class UserLoginProviders : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        public Guid? TenantId { get; set; }

        public Guid UserId { get; set; }

        public Guid ApplicationClientId { get; set; }

        /// <summary>
        /// The user's id on the client's platform.
        /// </summary>
        public string OpenId { get; set; }
    }

    /// <summary>
    /// Who invited a user, and at which layer above them (1 = direct inviter; a table; rows are put in from outside).
    /// </summary>
    public class UserRelationships : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        public Guid? TenantId { get; set; }

        public Guid UserId { get; set; }

        public Guid InviterId { get; set; }

        public int Layer { get; set; }
    }

    /// <summary>
    /// Reads the signed-in user's platform accounts.
    /// </summary>
    public interface IUserLoginProvidersAppService
    {
        /// <summary>
        /// The signed-in user's account on the given application client.
        /// </summary>
        Task<UserLoginProvidersDto> SelectAsync(Guid applicationClientId);
    }

    /// <summary>
    /// Reads users' inviters.
    /// </summary>
    public interface IUserRelationshipsAdminAppService
    {
        /// <summary>
        /// The inviters of <paramref name="userId"/>, nearest layer first; <paramref name="keyword"/> is not used.
        /// </summary>
        Task<List<UserRelationshipDto>> SelectAsync(string keyword, Guid userId);
    }

    /// <summary>
    /// <see cref="IUserLoginProvidersAppService"/> over the UserLoginProviders table.
    /// </summary>
    [ExposeServices(typeof(IUserLoginProvidersAppService))]
    public class UserLoginProvidersStandIn : IUserLoginProvidersAppService, ITransientDependency
    {
        private readonly IRepository<UserLoginProviders, Guid> _repository;
        private readonly ICurrentUser _currentUser;

        public UserLoginProvidersStandIn(IRepository<UserLoginProviders, Guid> repository, ICurrentUser currentUser)
        {
            _repository = repository;
            _currentUser = currentUser;
        }

        /// <exception cref="DataNotExistsErrorException">Nobody is signed in, or the user has no account on that client.</exception>
        public async Task<UserLoginProvidersDto> SelectAsync(Guid applicationClientId)
        {
            var userId = _currentUser.Id;
            var provider = userId == null
                ? null
                : await _repository.FirstOrDefaultAsync(x => x.UserId == userId.Value && x.ApplicationClientId == applicationClientId).ConfigureAwait(false);
            if (provider == null)
            {
                throw new DataNotExistsErrorException("UserLoginProvider");
            }

            return new UserLoginProvidersDto
            {
                Id = provider.Id,
                UserId = provider.UserId,
                ApplicationClientId = provider.ApplicationClientId,
                OpenId = provider.OpenId
            };
        }
    }

    /// <summary>
    /// <see cref="IUserRelationshipsAdminAppService"/> over the UserRelationships table.
    /// </summary>
    [ExposeServices(typeof(IUserRelationshipsAdminAppService))]
    public class UserRelationshipsStandIn : IUserRelationshipsAdminAppService, ITransientDependency
    {
        private readonly IRepository<UserRelationships, Guid> _repository;

        public UserRelationshipsStandIn(IRepository<UserRelationships, Guid> repository)
        {
            _repository = repository;
        }

        public async Task<List<UserRelationshipDto>> SelectAsync(string keyword, Guid userId)
        {
            var rows = await _repository.GetListAsync(x => x.UserId == userId).ConfigureAwait(false);
            return rows.OrderBy(x => x.Layer)
                .Select(x => new UserRelationshipDto
                {
                    Id = x.Id,
                    UserId = x.UserId,
                    InviterId = x.InviterId,
                    Layer = x.Layer
                })
                .ToList();
        }
    }
}

namespace QuaviNia.XTime.Site.User.Dtos
{
    /// <summary>
    /// A user's account on a client platform.
    /// </summary>
    public class UserLoginProvidersDto
    {
        public Guid Id { get; set; }

        public Guid UserId { get; set; }

        public Guid ApplicationClientId { get; set; }

        public string OpenId { get; set; }
    }
}

namespace QuaviNia.XTime.Site.User.Admin.Dtos
{
    /// <summary>
    /// One inviter of a user.
    /// </summary>
    public class UserRelationshipDto
    {
        public Guid Id { get; set; }

        public Guid UserId { get; set; }

        public Guid InviterId { get; set; }

        /// <summary>
        /// How far above the user the inviter is (1 = direct inviter).
        /// </summary>
        public int Layer { get; set; }
    }
}
