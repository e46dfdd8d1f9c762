/*
 * Turns a stored order into payment requests: a WeChat Pay JSAPI order, a Douyin pay order through
 * an injected service, and signed Douyin request-order payloads built here. Every public method
 * first loads the order by input.OrderId and throws DataNotExistsErrorException when it is
 * missing. The signing methods also load the application client and its payment record. Amounts go
 * out in cents, by multiplying the order money by 100 and casting to int. The two signing paths
 * read CertificatePrivateKey in different formats: BouncyCastle expects PEM text, and .NET RSA
 * expects base64 PKCS#8.
 */
using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using SKIT.FlurlHttpClient.ByteDance.MicroApp.Models;
using Volo.Abp.DependencyInjection;
using QuaviNia.XTime.DouYin.API.Pay;
using QuaviNia.XTime.DouYin.API.Pay.App.Dtos;
using QuaviNia.XTime.SportAnalyse.Order;
using QuaviNia.XTime.SportAnalyse.Pay.Dtos;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Application.Admin.Dtos;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.User;
using QuaviNia.XTime.Wechat.Tenpay;
using QuaviNia.XTime.Wechat.Tenpay.Dto;

namespace QuaviNia.XTime.SportAnalyse.Pay;

[Authorize]
public class PayAppService : SportAnalyseAppService, IPayAppService
{
    /// <summary>
    /// WeChat Pay service. It shares the interface name IPayAppService with _payAppService, so only
    /// the namespace qualifier decides which implementation is injected.
    /// </summary>
    private readonly Wechat.Tenpay.IPayAppService _tenPayAppService;
    private readonly IOrdersRepository _ordersRepository;
    /// <summary>
    /// Douyin pay service, called by CreateDouYinPayOrder.
    /// </summary>
    private readonly DouYin.API.Pay.IPayAppService _payAppService;
    private readonly IUserLoginProvidersAppService _userLoginProvidersAppService;
    /// <summary>
    /// Supplies the payment record whose NotifyUrl and CertificatePrivateKey drive both signing
    /// methods.
    /// </summary>
    private readonly IPaymentsRepository _paymentsRepository;
    private readonly IApplicationClientsAdminAppService _applicationClientsAdminAppService;

    public PayAppService(Wechat.Tenpay.IPayAppService tenPayAppService,
        IOrdersRepository ordersRepository, 
        DouYin.API.Pay.IPayAppService payAppService,
        IUserLoginProvidersAppService userLoginProvidersAppService,
        IPaymentsRepository paymentsRepository,
        IApplicationClientsAdminAppService applicationClientsAdminAppService)
    {
        _tenPayAppService = tenPayAppService;
        _ordersRepository = ordersRepository;
        _payAppService = payAppService;
        _userLoginProvidersAppService = userLoginProvidersAppService;
        _paymentsRepository = paymentsRepository;
        _applicationClientsAdminAppService = applicationClientsAdminAppService;
    }

    /// <summary>
    /// Looks up the order, converts TotalPayMoney to cents and returns the result of the WeChat
    /// JSAPI call unchanged. order.No serves as both the order number and the description.
    /// </summary>
    public async Task<IDictionary<string, string>> CreateTenPayOrder(Dtos.CreateTenPayOrderRequestDto input)
    {
        var order = await _ordersRepository.FirstOrDefaultAsync(x => x.Id == input.OrderId).ConfigureAwait(false);
        if (order == null)
        {
            throw new DataNotExistsErrorException("Order");
        }
        // The int cast drops any fraction of a cent: 12.345 becomes 1234.5 and then 1234.
        var tenPayInput = new Wechat.Tenpay.Dto.CreateTenPayOrderRequestDto
        {
            OrderNo = order.No,
            Amount = (int)(order.TotalPayMoney * 100),
            Description = order.No,
            PaymentId = input.PaymentId
        };

        var result = await _tenPayAppService.CreateOrderByJsapiAsync(tenPayInput).ConfigureAwait(false);
        return result;
    }

    /// <summary>
    /// Same order lookup as the WeChat path, plus the caller's login record for this application
    /// client, whose OpenId identifies the payer to Douyin.
    /// </summary>
    public async Task<IDictionary<string, string>> CreateDouYinPayOrder(CreateDouYinOrderRequestDto input)
    {
        var order = await _ordersRepository.FirstOrDefaultAsync(x => x.Id == input.OrderId).ConfigureAwait(false);
        if (order == null)
        {
            throw new DataNotExistsErrorException("Order");
        }
        var userLoginProvider = await _userLoginProvidersAppService.SelectAsync(input.ApplicationClientId).ConfigureAwait(false);
        // Entry schema path and params are copied straight from input.MicroAppSchema. order.No
        // fills the order number, description and synopsis alike.
        var douYinPayInput = new CreatePayOrderRequestDto
        {
            OrderNo = order.No,
            Amount = (int)(order.TotalPayMoney * 100),
            Description = order.No,
            PaymentId = input.PaymentId,
            IsMessageDisabled = false,
            OrderEntrySchema = new AppsTradeCreateOrderV2Request.Types.MicroAppSchema
            {
                Path = input.MicroAppSchema.Path,
                ParamsString = input.MicroAppSchema.ParamsString
            },
            MessagePagePath = string.Empty,
            OpenId = userLoginProvider.OpenId,
            Synopsis = order.No,
            ValidTime = 1800
        };
        var result = await _payAppService.CreateOrderByJsapiAsync(douYinPayInput).ConfigureAwait(false);
        return result;
    }

    /// <summary>
    /// 获取支付签名
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    /// <exception cref="DataNotExistsErrorException"></exception>
    public async Task<String> ProcessRequest(CreateDouYinOrderRequestDto input)
    {
        // 订单数据 
        var order = await _ordersRepository.FirstOrDefaultAsync(x => x.Id == input.OrderId).ConfigureAwait(false);
        if (order == null)
        {
            throw new DataNotExistsErrorException(nameof(order));
        }
        //应用数据
        var applicationClient = await _applicationClientsAdminAppService.GetAsync(input.ApplicationClientId).ConfigureAwait(false);
        if (applicationClient == null)
        {
            throw new DataNotExistsErrorException(nameof(applicationClient));
        }

        //支付数据
        var payment = await _paymentsRepository.FirstOrDefaultAsync(x => x.ClientId == input.ApplicationClientId && (int)x.Type == 3).ConfigureAwait(false);

        // The payment record is the first one for this client whose Type casts to 3. Its NotifyUrl
        // and PEM key feed the request built below.
        if (payment == null)
        {
            throw new DataNotExistsErrorException(nameof(payment));
        }

        // Builds a single-item order. The sku price uses TotalPayMoney and the quantity uses
        // Count, while totalAmount uses TotalAmount, both in cents. The entry schema points at
        // pages/order/index.
        requestOrderData requestOrder = new requestOrderData();
        List<skuListData> skuList = new List<skuListData>();
        orderEntrySchemaData orderEntrySchema = new orderEntrySchemaData();
        List<string> imageList = new List<string>();
        skuListData skuListData = new skuListData();
        skuListData.skuId = order.GoodsId.ToString();
        skuListData.price = (int)(order.TotalPayMoney * 100);
        skuListData.quantity = order.Count;
        skuListData.title = order.Id.ToString();
        imageList.Add("订单图片");
        skuListData.imageList = imageList;
        skuListData.type = 402;
        skuListData.tagGroupId = "VirtualTool";  //虚拟物品 VirtualTool
        skuList.Add(skuListData);
        requestOrder.skuList = skuList;
        requestOrder.outOrderNo = order.No;
        requestOrder.totalAmount = (int)(order.TotalAmount * 100); //以分为单位
        requestOrder.payNotifyUrl = payment.NotifyUrl;   //支付回调地址
        orderEntrySchema.path = "pages/order/index";
        // For order id 42 this yields the JSON text {"id":"42"}.
        orderEntrySchema.@params = "{\"id\":\"" + order.Id.ToString() + "\"}";
        requestOrder.orderEntrySchema = orderEntrySchema;
        // Whole Unix seconds. The same ts string goes into both the signed text and the header, so
        // it is read once and reused.
        var ts = GetTimeStamp(false).ToString();
        // Signed lines in this order: method, path, timestamp, then order.No as the nonce.
        var paramsDict = new List<string>() { "POST", "/requestOrder", ts, order.No };
        var sign = GetSign(paramsDict, requestOrder, payment.CertificatePrivateKey);

        var data = Newtonsoft.Json.JsonConvert.SerializeObject(paramsDict);
        // Header values are quoted here. nonce_str reuses order.No, so two calls for the same
        // order within the same second produce the same header.
        var Authorization = $"SHA256-RSA2048 appid=\"{applicationClient.Config.PlatformAppId}\",nonce_str=\"{order.No}\",timestamp=\"{ts}\",key_version=\"1\",signature=\"{sign}\"";

        // requestOrder is serialized again with the same default settings used in GetSign, so the
        // data string matches the signed bytes as long as requestOrder is not changed in between.
        return Newtonsoft.Json.JsonConvert.SerializeObject(new { data = Newtonsoft.Json.JsonConvert.SerializeObject(requestOrder), header = Authorization });
    }

    /// <summary>
    /// Convert.ToInt64 rounds the double to the nearest whole number, so 1700000000.6 seconds
    /// becomes 1700000001. Pass true to get milliseconds instead.
    /// </summary>
    public static long GetTimeStamp(bool isMillisecond = false)
    {

        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        var ret = isMillisecond ? Convert.ToInt64(ts.TotalMilliseconds) : Convert.ToInt64(ts.TotalSeconds);
        return ret;
    }

    /// <summary>
    /// Ends each entry with a newline, then appends the JSON body and one more newline, giving text
    /// such as POST\n/requestOrder\n1700000000\nN1\n{json}\n, and signs that text.
    /// </summary>
    private static string GetSign(List<string> data, requestOrderData requestOrder, String privateKeyStr)
    {
        string s = "";
        foreach (string line in data)
        {
            s += line + "\n";

        }
        s += Newtonsoft.Json.JsonConvert.SerializeObject(requestOrder) + "\n";
        var signature = GetPemSignature(s, privateKeyStr);
        return signature;
    }
    /// <summary>
    /// Expects privateKeyStr as PEM text that the reader turns into RSA key parameters; any other
    /// object type makes the cast throw. Signs the UTF-8 bytes with SHA-256 RSA and returns the
    /// signature as base64.
    /// </summary>
    private static string GetPemSignature(string sDataIn, String privateKeyStr)
    {
        TextReader rdr = new StringReader(privateKeyStr);
        PemReader reader = new PemReader(rdr);
        RsaKeyParameters rsaKeyParameters = (RsaKeyParameters)reader.ReadObject();
        ISigner signature = SignerUtilities.GetSigner("SHA-256withRSA");
        signature.Init(true, rsaKeyParameters);
        byte[] bDataIn = Encoding.UTF8.GetBytes(sDataIn);
        signature.BlockUpdate(bDataIn, 0, bDataIn.Length);
        byte[] signatureBytes = signature.GenerateSignature();
        string signatureStr = Convert.ToBase64String(signatureBytes);
        return signatureStr;
    }

    /// <summary>
    /// 获取抖音支付签名
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    /// <exception cref="DataNotExistsErrorException"></exception>
    public async Task<String> GetDouYinPaySign(CreateDouYinOrderRequestDto input)
    {
        // 订单数据 
        var order = await _ordersRepository.FirstOrDefaultAsync(x => x.Id == input.OrderId).ConfigureAwait(false);
        if (order == null)
        {
            throw new DataNotExistsErrorException(nameof(order));
        }
        //应用数据
        var applicationClient = await _applicationClientsAdminAppService.GetAsync(input.ApplicationClientId).ConfigureAwait(false);
        if (applicationClient == null)
        {
            throw new DataNotExistsErrorException(nameof(applicationClient));
        }
        //支付数据
        var payment = await _paymentsRepository.FirstOrDefaultAsync(x => x.ClientId == input.ApplicationClientId && (int)x.Type == 3).ConfigureAwait(false);

        if (payment == null)
        {
            throw new DataNotExistsErrorException(nameof(payment));
        }

        // The body is written by hand, so the client must send this exact string; any reformatting
        // changes the bytes and the signature no longer matches. quantity is fixed at 1, title is
        // order.No and payExpireSeconds is 1800.
        string data = "{\"skuList\":[{\"skuId\":\""+order.GoodsId.ToString()+"\",\"price\":"+((int)(order.TotalPayMoney * 100)).ToString()+",\"quantity\":1,\"title\":\""+order.No.ToString() + "\",\"imageList\":[\"https://dummyimage.com/234x60\"],\"type\":402,\"tagGroupId\":\"302\"}],\"outOrderNo\":\""+order.No.ToString() + "\",\"totalAmount\":"+((int)(order.TotalAmount * 100)).ToString()+",\"limitPayWayList\":[],\"payExpireSeconds\":1800,\"orderEntrySchema\":{\"path\":\"page/index/index\",\"params\":\"{\\\"poi\\\":\\\"6601248937917548558\\\",\\\"aweme_useTemplate\\\":1}\"}}";
        // Truncates to whole seconds, whereas GetTimeStamp rounds.
        long timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // A fresh GUID on every call, so repeated calls for one order give different nonces and
        // signatures.
        string nonceStr = Guid.NewGuid().ToString();
        string keyVersion = "1";

        // Unlike ProcessRequest, this returns only the header text. The key must be bare base64
        // PKCS#8, and on any failure the result is an empty string.
        return GetByteAuthorization(payment.CertificatePrivateKey, data, applicationClient.Config.PlatformAppId, nonceStr, timestamp, keyVersion);
    }

    /// <summary>
    /// Signs the request, then assembles the header from unquoted, comma-separated values in the
    /// order appid, nonce_str, timestamp, key_version, signature. Any exception, such as a key that
    /// is not valid base64, is written to the console and an empty string is returned instead of
    /// throwing.
    /// </summary>
    public static string GetByteAuthorization(string privateKeyStr, string data, string appId, string nonceStr, long timestamp, string keyVersion)
    {
        try
        {
            // 调用 getSignature 方法获取签名
            string signature = GetSignature(privateKeyStr, "POST", "/requestOrder", timestamp, nonceStr, data);

            // 组装 Authorization
            StringBuilder authorizationBuilder = new StringBuilder();

            // 添加前缀和头名 SHA256-RSA2048
            authorizationBuilder.Append("SHA256-RSA2048 ");
            // 添加 appid
            authorizationBuilder.Append($"appid={appId},");
            // 添加 nonce_str
            authorizationBuilder.Append($"nonce_str={nonceStr},");
            // 添加 timestamp
            authorizationBuilder.Append($"timestamp={timestamp},");
            // 添加 key_version
            authorizationBuilder.Append($"key_version={keyVersion},");
            // 添加 signature
            authorizationBuilder.Append($"signature={signature}");

            return authorizationBuilder.ToString();
        }
        catch (Exception e)
        {
            Console.WriteLine(e.ToString());
            return "";
        }
    }

    public static string GetSignature(string privateKeyStr, string method, string uri, long timestamp, string nonce, string data)
    {
        // Each of the five parts ends with a newline, the body included, matching the layout
        // GetSign builds.
        string message = $"{method}\n{uri}\n{timestamp}\n{nonce}\n{data}\n";
        Console.WriteLine(message);
        byte[] messageBytes = Encoding.UTF8.GetBytes(message);
 
        using (RSA rsa = RSA.Create())
        {
            // The key must be base64 DER with no PEM header lines, since Convert.FromBase64String
            // rejects the dashes. ImportPkcs8PrivateKey then requires PKCS#8 content.
            byte[] privateKeyBytes = Convert.FromBase64String(privateKeyStr);
            rsa.ImportPkcs8PrivateKey(privateKeyBytes, out _);

            // PKCS#1 v1.5 padding over SHA-256 is the same scheme as the SHA-256withRSA signer in
            // GetPemSignature.
            byte[] signatureBytes = rsa.SignData(messageBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return Convert.ToBase64String(signatureBytes);
        }
    }
}
