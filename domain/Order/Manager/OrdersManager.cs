using System;
using System.Threading.Tasks;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Order.Manager
{
    /// <summary>
    /// Builds orders and changes their payment state.
    /// </summary>
    public class OrdersManager : DomainService
    {
        /// <summary>
        /// A new pending, unpaid order of <paramref name="creatorId"/>; the amount to pay is <paramref name="totalAmount"/>,
        /// and the order number is the local time to the millisecond followed by four random digits.
        /// </summary>
        public virtual Task<Orders> CreateAsync(Guid channelId, OrderCategory category, Guid goodsId, string additionalInfo,
            int count, decimal totalAmount, Guid? creatorId, string inviterCode)
        {
            var order = new Orders(Guid.NewGuid())
            {
                ChannelId = channelId,
                Category = category,
                GoodsId = goodsId,
                AdditionalInfo = additionalInfo,
                Count = count,
                TotalAmount = totalAmount,
                TotalPayMoney = totalAmount,
                CreatorId = creatorId,
                InviterCode = inviterCode,
                No = DateTime.Now.ToString("yyyyMMddHHmmssfff") + Random.Shared.Next(1000, 10000),
                Status = OrderStatus.Pending,
                PaymentStatus = PaymentStatus.Unpaid
            };
            return Task.FromResult(order);
        }

        /// <summary>
        /// Sets when the order was paid.
        /// </summary>
        public virtual Task ChangePayDate(Orders order, DateTime payDate)
        {
            order.PayDate = payDate;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets when the order was finished.
        /// </summary>
        public virtual Task ChangeFinishTime(Orders order, DateTime finishTime)
        {
            order.FinishTime = finishTime;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets whether the order is paid.
        /// </summary>
        public virtual Task ChangePaymentStatus(Orders order, PaymentStatus paymentStatus)
        {
            order.PaymentStatus = paymentStatus;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the state of the order.
        /// </summary>
        public virtual Task ChangeStatus(Orders order, OrderStatus status)
        {
            order.Status = status;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the payment the order was paid through.
        /// </summary>
        public virtual Task ChangePaymentId(Orders order, Guid paymentId)
        {
            order.PaymentId = paymentId;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the provider's transaction id.
        /// </summary>
        public virtual Task ChangeTransactionId(Orders order, string transactionId)
        {
            order.TransactionId = transactionId;
            return Task.CompletedTask;
        }
    }
}
