// Stands in for the maker's Site module payment settings (QuaviNia.XTime.Site.Application.Payments and its repository), which are not published.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.Site.Application
{
    /// <summary>
    /// The kind of a payment provider.
    /// </summary>
    public enum PaymentType
    {
        WechatPay = 1,
        AliPay = 2,
        DouYinPay = 3
    }

    /// <summary>
    /// One payment provider set up for an application client (a table; rows are put in from outside).
    /// </summary>
    public class Payments : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The application client (ApplicationClients.Id) this provider serves.
        /// </summary>
        public Guid ClientId { get; set; }

        public PaymentType Type { get; set; }

        /// <summary>
        /// The URL the provider posts payment notifications to.
        /// </summary>
        public string NotifyUrl { get; set; }

        /// <summary>
        /// The merchant's private key (PEM, or bare Base64 PKCS#8).
        /// </summary>
        public string CertificatePrivateKey { get; set; }

        /// <summary>
        /// The provider's public key, used to check notifications.
        /// </summary>
        public string CertificatePublicKey { get; set; }

        public Payments()
        {
        }

        public Payments(Guid id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// The payment settings repository.
    /// </summary>
    public interface IPaymentsRepository : IRepository<Payments, Guid>
    {
    }

    /// <summary>
    /// <see cref="IPaymentsRepository"/> over the host's generic repository of <see cref="Payments"/>
    /// (exposed as IPaymentsRepository only: the name convention would also expose it as IRepository and loop).
    /// </summary>
    [ExposeServices(typeof(IPaymentsRepository))]
    public class PaymentsRepository : IPaymentsRepository, ITransientDependency
    {
        private readonly IRepository<Payments, Guid> _repository;

        public PaymentsRepository(IRepository<Payments, Guid> repository)
        {
            _repository = repository;
        }

        public Task<IQueryable<Payments>> GetQueryableAsync() => _repository.GetQueryableAsync();

        public Task<Payments> FirstOrDefaultAsync(Expression<Func<Payments, bool>> predicate) => _repository.FirstOrDefaultAsync(predicate);

        public Task<Payments> FindAsync(Expression<Func<Payments, bool>> predicate) => _repository.FindAsync(predicate);

        public Task<Payments> GetAsync(Guid id) => _repository.GetAsync(id);

        public Task<List<Payments>> GetListAsync() => _repository.GetListAsync();

        public Task<List<Payments>> GetListAsync(Expression<Func<Payments, bool>> predicate) => _repository.GetListAsync(predicate);

        public Task<Payments> InsertAsync(Payments entity, bool autoSave = false) => _repository.InsertAsync(entity, autoSave);

        public Task<Payments> UpdateAsync(Payments entity, bool autoSave = false) => _repository.UpdateAsync(entity, autoSave);

        public Task DeleteAsync(Guid id, bool autoSave = false) => _repository.DeleteAsync(id, autoSave);

        public Task DeleteAsync(Payments entity, bool autoSave = false) => _repository.DeleteAsync(entity, autoSave);

        public Task InsertManyAsync(IEnumerable<Payments> entities, bool autoSave = false) => _repository.InsertManyAsync(entities, autoSave);

        public Task UpdateManyAsync(IEnumerable<Payments> entities, bool autoSave = false) => _repository.UpdateManyAsync(entities, autoSave);
    }
}
