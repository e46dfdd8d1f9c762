// Stands in for the maker's Site module payment settings (QuaviNia.XTime.Site.Application.Payments and its repository), which are not published.
using System;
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
    }

    /// <summary>
    /// The payment settings repository.
    /// </summary>
    public interface IPaymentsRepository : IRepository<Payments, Guid>
    {
    }
}
