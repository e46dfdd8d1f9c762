// Replaces Volo.Abp.Identity (not served on NuGet): the user table and the lookup the application calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Identity
{
    /// <summary>
    /// A user. ExtraProperties (e.g. "Sex", "Avatar") is stored as JSON text by AbpDbContext.
    /// </summary>
    public class IdentityUser : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        public virtual Guid? TenantId { get; protected set; }

        public virtual string UserName { get; set; }

        public virtual string Name { get; set; }

        public virtual string Surname { get; set; }

        public virtual string Email { get; set; }

        public virtual string PhoneNumber { get; set; }

        public virtual Dictionary<string, object> ExtraProperties { get; set; } = new Dictionary<string, object>();

        protected IdentityUser()
        {
        }
    }

    /// <summary>
    /// Looks users up.
    /// </summary>
    public class IdentityUserManager : ITransientDependency
    {
        private readonly IRepository<IdentityUser, Guid> _userRepository;

        public IdentityUserManager(IRepository<IdentityUser, Guid> userRepository)
        {
            _userRepository = userRepository;
        }

        /// <summary>
        /// The user with that id, or null when there is none.
        /// </summary>
        public virtual Task<IdentityUser> GetByIdAsync(Guid id)
        {
            return _userRepository.FirstOrDefaultAsync(x => x.Id == id);
        }
    }
}
