using System;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Order
{
    /// <summary>
    /// A payment of an order.
    /// </summary>
    public class OrderPayments : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        /// <summary>
        /// A new row with a new id (also used by EF and AutoMapper).
        /// </summary>
        public OrderPayments()
            : base(Guid.NewGuid())
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }
    }

    /// <summary>
    /// Repository of OrderPayments.
    /// </summary>
    public interface IOrderPaymentsRepository : IRepository<OrderPayments, Guid>
    {
    }
}
