/*
 * Receives asynchronous payment notifications from WeChat Pay and Douyin mini-program pay, and
 * completes the matching order. Each handler first reads the Payments record across all tenants
 * and then switches into that payment's tenant. There it finds the order by its number, marks it
 * paid and completed, and for VipCard orders grants a site VIP card or a per-match VIP record.
 * WeChat messages are validated and decrypted before the payment lookup. Douyin needs the payment
 * first, because its signature is checked with that payment's stored public key. Both return a
 * JSON Code of SUCCESS or FAIL to the provider.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Data;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.MultiTenancy;
using QuaviNia.XTime.DouYin.API.Pay.Public.Dtos;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Order;
using QuaviNia.XTime.SportAnalyse.Order.Manager;
using QuaviNia.XTime.SportAnalyse.VipCard;
using QuaviNia.XTime.SportAnalyse.VipCard.Manager;
using QuaviNia.XTime.Wechat.Tenpay;
using QuaviNia.XTime.Wechat.Tenpay.Dto;

namespace QuaviNia.XTime.SportAnalyse.Pay
{
    /// <summary>
    /// 支付 - API消息通知
    /// </summary>
    public class PayPublicAppService : SportAnalyseAppService, IPayPublicAppService
    {
        private readonly IOrdersRepository _ordersRepository;
        private readonly IPaymentsRepository _paymentsRepository;
        private readonly IDataFilter _dataFilter;
        private readonly OrdersManager _ordersManager;
        private readonly UserVipCardsManager _userVipCardsManager;
        private readonly IUserVipCardsRepository _userVipCardsRepository;
        private readonly UserVipMatchesManager _userVipMatchesManager;
        private readonly IUserVipMatchesRepository _userVipMatchesRepository;
        private readonly IVipCardsRepository _vipCardsRepository;
        /// <summary>
        /// Validates and decrypts WeChat callbacks; its result supplies the out trade number,
        /// success time and transaction id used below.
        /// </summary>
        private readonly Wechat.Tenpay.IPayAppService _payAppService;
        /// <summary>
        /// Verifies Douyin callback signatures; its result supplies a status string and the out
        /// order number.
        /// </summary>
        private readonly DouYin.API.Pay.IPayPublicAppService _douYinAppService;
        public PayPublicAppService(
            IOrdersRepository ordersRepository,
            IPaymentsRepository paymentsRepository,
            IDataFilter dataFilter,
            OrdersManager ordersManager,
            UserVipCardsManager userVipCardsManager,
            IUserVipCardsRepository userVipCardsRepository,
            UserVipMatchesManager userVipMatchesManager,
            IUserVipMatchesRepository userVipMatchesRepository,
            IVipCardsRepository vipCardsRepository,
            Wechat.Tenpay.IPayAppService payAppService,
            DouYin.API.Pay.IPayPublicAppService douYinAppService)
        {
            _ordersRepository = ordersRepository;
            _paymentsRepository = paymentsRepository;
            _dataFilter = dataFilter;
            _ordersManager = ordersManager;
            _userVipCardsManager = userVipCardsManager;
            _userVipCardsRepository = userVipCardsRepository;
            _userVipMatchesManager = userVipMatchesManager;
            _userVipMatchesRepository = userVipMatchesRepository;
            _vipCardsRepository = vipCardsRepository;
            _payAppService = payAppService;
            _douYinAppService = douYinAppService;
        }

        /// <summary>
        /// 消息通知（微信支付）
        /// </summary>
        /// <param name="paymentId"></param>
        /// <param name="timestamp"></param>
        /// <param name="nonce"></param>
        /// <param name="signature"></param>
        /// <param name="serialNumber"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [AllowAnonymous]
        public async Task<JsonResult> NotifyTenPay(
            Guid paymentId,
            string timestamp,
            string nonce,
            string signature,
            string serialNumber,
            string content)
        {
            // Bundles the raw callback parts with the payment id so one call can both check the
            // signature and decrypt the content.
            WechatPayNotifyValidDecryptRequestDto input = new WechatPayNotifyValidDecryptRequestDto()
            {
                Content = content,
                PaymentId = paymentId,
                Timestamp = timestamp,
                Nonce = nonce,
                Signature = signature,
                SerialNumber = serialNumber
            };
            // When result.Result is false, no record is read or changed, and the reply below is
            // FAIL.
            var result = await _payAppService.TransactionValidAndDecryptMessageAsync(input).ConfigureAwait(false);
            if (result.Result)
            {
                /* 获取所有支付信息 */
                Site.Application.Payments payment;
                // The callback is anonymous and arrives without a tenant, so the multi-tenant
                // filter is turned off to find the payment in any tenant; the filter comes back on
                // when the using block ends.
                using (_dataFilter.Disable<IMultiTenant>())
                {
                    payment = await _paymentsRepository.FirstOrDefaultAsync(x => x.Id == paymentId).ConfigureAwait(false);
                    if (payment == null)
                    {
                        // Throws instead of returning the FAIL body, so the caller does not get
                        // the JSON reply for this case.
                        throw new DataNotExistsErrorException("payment");
                    }
                }
                // Every query and write in this block is scoped to the payment's tenant, so the
                // order number is matched only within that tenant.
                using (CurrentTenant.Change(payment.TenantId))
                {
                    /* 支付信息 */
                    Orders order = await _ordersRepository.FirstOrDefaultAsync(x => x.No == result.OutTradeNumber).ConfigureAwait(false);
                    if (order == null)
                    {
                        throw new DataNotExistsErrorException("Order");
                    }
                    /* 订单支付信息更新 */
                    await _ordersManager.ChangePayDate(order, result.SuccessTime.DateTime).ConfigureAwait(false);
                    await _ordersManager.ChangeFinishTime(order, DateTime.Now).ConfigureAwait(false);
                    await _ordersManager.ChangePaymentStatus(order, PaymentStatus.Payd).ConfigureAwait(false);
                    await _ordersManager.ChangeStatus(order, OrderStatus.Completed).ConfigureAwait(false);
                    // Links the order to the payment configuration that received the callback, and
                    // then records the provider's transaction id.
                    await _ordersManager.ChangePaymentId(order, paymentId).ConfigureAwait(false);
                    await _ordersManager.ChangeTransactionId(order, result.TransactionId).ConfigureAwait(false);
                    /* 订单消息订阅通知事件 ※※※ */
                    switch (order.Category)
                    {
                        // The explicit UpdateAsync happens only in the VipCard, Info and Match
                        // branches; any other category falls to default, which calls no repository
                        // method.
                        case OrderCategory.VipCard:
                            /* 生成用户大会员卡/会员视频数据 */
                            order = await _ordersRepository.UpdateAsync(order).ConfigureAwait(false);
                            /* 给当前用户分配对应的权限 */
                            VipCards card = await _vipCardsRepository.FirstOrDefaultAsync(x => x.Id == order.GoodsId).ConfigureAwait(false);
                            // The purchased card is found by the order's GoodsId, and its category
                            // decides which entitlement is created.
                            switch (card.Category)
                            {
                                case VipCardCategory.Site:
                                    // A site-wide card: the manager builds a user VIP card from
                                    // the order, and the repository then stores it.
                                    var userVipCard = await _userVipCardsManager.CreateAsync(order).ConfigureAwait(false);
                                    userVipCard = await _userVipCardsRepository.InsertAsync(userVipCard).ConfigureAwait(false);
                                    break;
                                case VipCardCategory.Match:
                                    // A match card: the match id is carried as text in
                                    // AdditionalInfo. Guid.TryParse leaves matchId as Guid.Empty
                                    // when parsing fails, so both an empty value and a value like
                                    // "abc" skip the insert below.
                                    Guid matchId = Guid.Empty;
                                    if (!string.IsNullOrEmpty(order.AdditionalInfo))
                                    {
                                        /* 订单包含了比赛的Id */
                                        Guid.TryParse(order.AdditionalInfo, out matchId);
                                    }
                                    if (matchId != Guid.Empty)
                                    {
                                        // The per-match record takes the tenant, site, channel,
                                        // order, buying user, card and match ids; the buying user
                                        // is the order's CreatorId.
                                        var vipMatch = await _userVipMatchesManager.CreateAsync(
                                            order.TenantId,
                                            order.SiteId,
                                            order.ChannelId,
                                            order.Id,
                                            order.CreatorId.Value,
                                            order.GoodsId,
                                            matchId).ConfigureAwait(false);
                                        vipMatch = await _userVipMatchesRepository.InsertAsync(vipMatch).ConfigureAwait(false);
                                    }
                                    break;
                                default: break;
                            }
                            break;
                        // Info and Match orders get no entitlement here; only the updated order is
                        // saved.
                        case OrderCategory.Info:
                            order = await _ordersRepository.UpdateAsync(order).ConfigureAwait(false);
                            break;
                        case OrderCategory.Match:
                            order = await _ordersRepository.UpdateAsync(order).ConfigureAwait(false);
                            break;
                        default: break;
                    }
                }
            }
            // The provider receives SUCCESS only when validation passed and the order was
            // processed without an exception.
            return new JsonResult(new
            {
                Code = result.Result ? "SUCCESS" : "FAIL",
                Message = result.Result ? "成功" : "失败"
            });
        }

        /// <summary>
        /// 支付异步通知（抖音小程序支付）
        /// </summary>
        /// <param name="paymentId"></param>
        /// <param name="timestamp"></param>
        /// <param name="nonce"></param>
        /// <param name="signature"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [AllowAnonymous]
        public async Task<JsonResult> NotifyDouYinPay(
            Guid paymentId,
            string timestamp,
            string nonce,
            string signature,
            string content)
        {
            /* 获取所有支付信息 */
            Site.Application.Payments payment;
            // As in the WeChat handler, the payment is read with tenant filtering turned off. Here
            // this must come before signature verification, because the key used for that check is
            // stored on the payment.
            using (_dataFilter.Disable<IMultiTenant>())
            {
                payment = await _paymentsRepository.FirstOrDefaultAsync(x => x.Id == paymentId).ConfigureAwait(false);
                if (payment == null)
                {
                    throw new DataNotExistsErrorException("Payment");
                }
            }
            /* 签名校验 ※※※ */
            var message = new VerifyDouYinSignatureRequestDto()
            {
                Timestamp = timestamp,
                Nonce = nonce,
                Signature = signature,
                Content = content,
                PublicKey = payment.CertificatePublicKey
            };
            // The signature is checked against the payment's CertificatePublicKey, so each payment
            // configuration verifies with its own key.
            var result = await _douYinAppService.VerifyDouYinSignature(message).ConfigureAwait(false);
            // Any status other than the exact string "SUCCESS" ends the call with FAIL, and the
            // order is not read or changed.
            if (result.Status != "SUCCESS")
            {
                return new JsonResult(new
                {
                    Code = "FAIL",
                    Message = "失败"
                });
            }
            // Switches into the payment's tenant so that the order lookup and writes below are
            // limited to it.
            using (CurrentTenant.Change(payment.TenantId))
            {
                /* 支付信息 */
                Orders order = await _ordersRepository.FirstOrDefaultAsync(x => x.No == result.OutOrderNo).ConfigureAwait(false);
                if (order == null)
                {
                    throw new DataNotExistsErrorException("order");
                }
                /* 订单支付信息更新 */
                await _ordersManager.ChangePayDate(order, DateTime.Now).ConfigureAwait(false);
                await _ordersManager.ChangeFinishTime(order, DateTime.Now).ConfigureAwait(false);
                await _ordersManager.ChangePaymentStatus(order, PaymentStatus.Payd).ConfigureAwait(false);
                await _ordersManager.ChangeStatus(order, OrderStatus.Completed).ConfigureAwait(false);
                /* 订单消息订阅通知事件 ※※※ */
                switch (order.Category)
                {
                    // Grants entitlements the same way as the WeChat handler, so any change to one
                    // branch should be mirrored in the other.
                    case OrderCategory.VipCard:
                        /* 生成用户大会员卡/会员视频数据 */
                        order = await _ordersRepository.UpdateAsync(order).ConfigureAwait(false);
                        /* 给当前用户分配对应的权限 */
                        VipCards card = await _vipCardsRepository.FirstOrDefaultAsync(x => x.Id == order.GoodsId).ConfigureAwait(false);
                        switch (card.Category)
                        {
                            case VipCardCategory.Site:
                                var userVipCard = await _userVipCardsManager.CreateAsync(order).ConfigureAwait(false);
                                userVipCard = await _userVipCardsRepository.InsertAsync(userVipCard).ConfigureAwait(false);
                                break;
                            case VipCardCategory.Match:
                                // AdditionalInfo must hold a parsable match Guid; otherwise
                                // matchId stays Guid.Empty and no per-match VIP record is
                                // inserted.
                                Guid matchId = Guid.Empty;
                                if (!string.IsNullOrEmpty(order.AdditionalInfo))
                                {
                                    /* 订单包含了比赛的Id */
                                    Guid.TryParse(order.AdditionalInfo, out matchId);
                                }
                                if (matchId != Guid.Empty)
                                {
                                    var vipMatch = await _userVipMatchesManager.CreateAsync(
                                        order.TenantId,
                                        order.SiteId,
                                        order.ChannelId,
                                        order.Id,
                                        order.CreatorId.Value,
                                        order.GoodsId,
                                        matchId).ConfigureAwait(false);
                                    vipMatch = await _userVipMatchesRepository.InsertAsync(vipMatch).ConfigureAwait(false);
                                }
                                break;
                            default: break;
                        }
                        break;
                    // Info and Match orders are only saved with their new payment and status
                    // values.
                    case OrderCategory.Info:
                        order = await _ordersRepository.UpdateAsync(order).ConfigureAwait(false);
                        break;
                    case OrderCategory.Match:
                        order = await _ordersRepository.UpdateAsync(order).ConfigureAwait(false);
                        break;
                    default: break;
                }
            }
            // After a verified signature, the reply is always SUCCESS once processing finishes
            // without an exception.
            return new JsonResult(new
            {
                Code = "SUCCESS",
                Message = "成功"
            });
        }
    }
}
