// Stands in for the maker's WeChat Pay module (QuaviNia.XTime.Wechat.Tenpay.IPayAppService and its DTOs); billing is not rebuilt.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Wechat.Tenpay.Dto;
using Volo.Abp.DependencyInjection;

namespace QuaviNia.XTime.Wechat.Tenpay
{
    /// <summary>
    /// WeChat Pay: JSAPI orders and payment notifications.
    /// </summary>
    public interface IPayAppService
    {
        /// <summary>
        /// The parameters a WeChat client needs to pay the order (appId, timeStamp, nonceStr, package, signType, paySign).
        /// </summary>
        Task<IDictionary<string, string>> CreateOrderByJsapiAsync(CreateTenPayOrderRequestDto input);

        /// <summary>
        /// Checks a payment notification and reads the paid order from it.
        /// </summary>
        Task<WechatPayNotifyValidDecryptResponseDto> TransactionValidAndDecryptMessageAsync(WechatPayNotifyValidDecryptRequestDto input);
    }

    /// <summary>
    /// Stand-in for WeChat Pay: no call leaves the machine. Orders get client parameters built from the request and the
    /// payment's settings; a notification is answered NOT paid unless a test sets <see cref="PaidAnswer"/>.
    /// </summary>
    [ExposeServices(typeof(IPayAppService))]
    public class TenpayPayStandIn : IPayAppService, ITransientDependency
    {
        /// <summary>
        /// Set by tests only (default null: every notification is not paid). When it returns true for a notification,
        /// the answer is paid, with out_trade_no, transaction_id and success_time (optional) read from the Content JSON.
        /// </summary>
        public static Func<WechatPayNotifyValidDecryptRequestDto, bool> PaidAnswer { get; set; }

        private readonly IPaymentsRepository _paymentsRepository;
        private readonly IApplicationClientsAdminAppService _applicationClientsAdminAppService;

        public TenpayPayStandIn(IPaymentsRepository paymentsRepository, IApplicationClientsAdminAppService applicationClientsAdminAppService)
        {
            _paymentsRepository = paymentsRepository;
            _applicationClientsAdminAppService = applicationClientsAdminAppService;
        }

        /// <exception cref="DataNotExistsErrorException">No payment with the request's PaymentId.</exception>
        public async Task<IDictionary<string, string>> CreateOrderByJsapiAsync(CreateTenPayOrderRequestDto input)
        {
            var payment = await _paymentsRepository.FirstOrDefaultAsync(x => x.Id == input.PaymentId).ConfigureAwait(false);
            if (payment == null)
            {
                throw new DataNotExistsErrorException("payment");
            }

            var client = await _applicationClientsAdminAppService.GetAsync(payment.ClientId).ConfigureAwait(false);
            var appId = client?.Config?.PlatformAppId ?? string.Empty;
            var timeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            var nonceStr = Guid.NewGuid().ToString("N");
            var package = $"prepay_id=standin_{input.OrderNo}_{input.Amount}";
            return new Dictionary<string, string>
            {
                ["appId"] = appId,
                ["timeStamp"] = timeStamp,
                ["nonceStr"] = nonceStr,
                ["package"] = package,
                ["signType"] = "RSA",
                ["paySign"] = Sign($"{appId}\n{timeStamp}\n{nonceStr}\n{package}\n", payment.CertificatePrivateKey)
            };
        }

        public Task<WechatPayNotifyValidDecryptResponseDto> TransactionValidAndDecryptMessageAsync(WechatPayNotifyValidDecryptRequestDto input)
        {
            var result = new WechatPayNotifyValidDecryptResponseDto { Result = false };
            var paid = PaidAnswer;
            if (paid != null && paid(input) && TryParse(input.Content, out var content))
            {
                result.Result = true;
                result.OutTradeNumber = (string)content["out_trade_no"];
                result.TransactionId = (string)content["transaction_id"];
                result.SuccessTime = DateTimeOffset.TryParse((string)content["success_time"], out var successTime) ? successTime : DateTimeOffset.Now;
            }

            return Task.FromResult(result);
        }

        private static bool TryParse(string json, out JObject content)
        {
            try
            {
                content = JObject.Parse(json ?? string.Empty);
                return true;
            }
            catch (Newtonsoft.Json.JsonException)
            {
                content = null;
                return false;
            }
        }

        /// <summary>
        /// SHA256-RSA signature of the message with a PEM private key; empty when the key is missing or not PEM.
        /// </summary>
        private static string Sign(string message, string privateKeyPem)
        {
            if (string.IsNullOrWhiteSpace(privateKeyPem))
            {
                return string.Empty;
            }

            try
            {
                using (var rsa = RSA.Create())
                {
                    rsa.ImportFromPem(privateKeyPem);
                    var signature = rsa.SignData(Encoding.UTF8.GetBytes(message), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    return Convert.ToBase64String(signature);
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is CryptographicException)
            {
                return string.Empty;
            }
        }
    }
}

namespace QuaviNia.XTime.Wechat.Tenpay.Dto
{
    /// <summary>
    /// A JSAPI order to pay with WeChat.
    /// </summary>
    public class CreateTenPayOrderRequestDto
    {
        public string OrderNo { get; set; }

        /// <summary>
        /// In cents.
        /// </summary>
        public int Amount { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The payment settings (Payments.Id) to use.
        /// </summary>
        public Guid PaymentId { get; set; }
    }

    /// <summary>
    /// A WeChat Pay notification as received (headers and body).
    /// </summary>
    public class WechatPayNotifyValidDecryptRequestDto
    {
        public string Content { get; set; }

        public Guid PaymentId { get; set; }

        public string Timestamp { get; set; }

        public string Nonce { get; set; }

        public string Signature { get; set; }

        public string SerialNumber { get; set; }
    }

    /// <summary>
    /// What a WeChat Pay notification says.
    /// </summary>
    public class WechatPayNotifyValidDecryptResponseDto
    {
        /// <summary>
        /// True when the notification is genuine and reports a payment.
        /// </summary>
        public bool Result { get; set; }

        public string OutTradeNumber { get; set; }

        public DateTimeOffset SuccessTime { get; set; }

        public string TransactionId { get; set; }
    }
}
