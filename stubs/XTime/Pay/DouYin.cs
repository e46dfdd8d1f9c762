// Stands in for the maker's DouYin pay module (QuaviNia.XTime.DouYin.API.Pay services and DTOs); billing is not rebuilt.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.DouYin.API.Pay.App.Dtos;
using QuaviNia.XTime.DouYin.API.Pay.Public.Dtos;
using SKIT.FlurlHttpClient.ByteDance.MicroApp.Models;
using Volo.Abp.DependencyInjection;

namespace QuaviNia.XTime.DouYin.API.Pay
{
    /// <summary>
    /// DouYin pay: mini-program orders.
    /// </summary>
    public interface IPayAppService
    {
        /// <summary>
        /// The parameters a DouYin client needs to pay the order (order_id, order_token...).
        /// </summary>
        Task<IDictionary<string, string>> CreateOrderByJsapiAsync(CreatePayOrderRequestDto input);
    }

    /// <summary>
    /// DouYin pay: notifications.
    /// </summary>
    public interface IPayPublicAppService
    {
        /// <summary>
        /// Checks a payment notification's signature and reads the paid order from it; Status "SUCCESS" when paid.
        /// </summary>
        Task<VerifyDouYinSignatureResponseDto> VerifyDouYinSignature(VerifyDouYinSignatureRequestDto input);
    }

    /// <summary>
    /// Stand-in for DouYin order creation: no call leaves the machine; the answer is built from the request.
    /// </summary>
    [ExposeServices(typeof(IPayAppService))]
    public class DouYinPayStandIn : IPayAppService, ITransientDependency
    {
        public Task<IDictionary<string, string>> CreateOrderByJsapiAsync(CreatePayOrderRequestDto input)
        {
            IDictionary<string, string> result = new Dictionary<string, string>
            {
                ["order_id"] = $"standin_{input.OrderNo}",
                ["order_token"] = Guid.NewGuid().ToString("N"),
                ["out_order_no"] = input.OrderNo,
                ["total_amount"] = input.Amount.ToString(),
                ["subject"] = input.Description,
                ["valid_time"] = input.ValidTime.ToString()
            };
            return Task.FromResult(result);
        }
    }

    /// <summary>
    /// Stand-in for DouYin notification checks: every notification is answered "FAIL" (not paid) unless a test sets
    /// <see cref="PaidAnswer"/>.
    /// </summary>
    [ExposeServices(typeof(IPayPublicAppService))]
    public class DouYinPayPublicStandIn : IPayPublicAppService, ITransientDependency
    {
        /// <summary>
        /// Set by tests only (default null: every notification is "FAIL"). When it returns true for a notification, the
        /// answer is "SUCCESS" with out_order_no read from the Content JSON.
        /// </summary>
        public static Func<VerifyDouYinSignatureRequestDto, bool> PaidAnswer { get; set; }

        public Task<VerifyDouYinSignatureResponseDto> VerifyDouYinSignature(VerifyDouYinSignatureRequestDto input)
        {
            var result = new VerifyDouYinSignatureResponseDto { Status = "FAIL" };
            var paid = PaidAnswer;
            if (paid != null && paid(input))
            {
                try
                {
                    result.OutOrderNo = (string)JObject.Parse(input.Content ?? string.Empty)["out_order_no"];
                    result.Status = "SUCCESS";
                }
                catch (Newtonsoft.Json.JsonException)
                {
                    // Content that is not JSON stays "FAIL".
                }
            }

            return Task.FromResult(result);
        }
    }
}

namespace QuaviNia.XTime.DouYin.API.Pay.App.Dtos
{
    /// <summary>
    /// A mini-program order to pay with DouYin.
    /// </summary>
    public class CreatePayOrderRequestDto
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

        public bool IsMessageDisabled { get; set; }

        /// <summary>
        /// The mini-program page that shows the order.
        /// </summary>
        public AppsTradeCreateOrderV2Request.Types.MicroAppSchema OrderEntrySchema { get; set; }

        public string MessagePagePath { get; set; }

        /// <summary>
        /// The payer's DouYin open id.
        /// </summary>
        public string OpenId { get; set; }

        public string Synopsis { get; set; }

        /// <summary>
        /// Seconds the order can be paid in.
        /// </summary>
        public int ValidTime { get; set; }
    }

    /// <summary>
    /// The body of a DouYin requestOrder call (serialized as is, so the members keep DouYin's names).
    /// </summary>
    public class requestOrderData
    {
        public List<skuListData> skuList { get; set; }

        public string outOrderNo { get; set; }

        /// <summary>
        /// In cents.
        /// </summary>
        public int totalAmount { get; set; }

        public string payNotifyUrl { get; set; }

        public orderEntrySchemaData orderEntrySchema { get; set; }
    }

    /// <summary>
    /// One goods line of a requestOrder call.
    /// </summary>
    public class skuListData
    {
        public string skuId { get; set; }

        /// <summary>
        /// In cents.
        /// </summary>
        public int price { get; set; }

        public int quantity { get; set; }

        public string title { get; set; }

        public List<string> imageList { get; set; }

        public int type { get; set; }

        public string tagGroupId { get; set; }
    }

    /// <summary>
    /// The mini-program page of a requestOrder call.
    /// </summary>
    public class orderEntrySchemaData
    {
        public string path { get; set; }

        public string @params { get; set; }
    }
}

namespace QuaviNia.XTime.DouYin.API.Pay.Public.Dtos
{
    /// <summary>
    /// A DouYin pay notification as received (headers, body and the provider's public key).
    /// </summary>
    public class VerifyDouYinSignatureRequestDto
    {
        public string Timestamp { get; set; }

        public string Nonce { get; set; }

        public string Signature { get; set; }

        public string Content { get; set; }

        public string PublicKey { get; set; }
    }

    /// <summary>
    /// What a DouYin pay notification says.
    /// </summary>
    public class VerifyDouYinSignatureResponseDto
    {
        /// <summary>
        /// "SUCCESS" when the notification is genuine and reports a payment, else "FAIL".
        /// </summary>
        public string Status { get; set; }

        public string OutOrderNo { get; set; }
    }
}
