/*
 * Checks the payment endpoints: starting Tenpay and DouYin payments for existing orders, building
 * signed DouYin order requests, and handling provider payment notifications. Client seeds an
 * application client with a PlatformAppId and one payment of a given type, and Shop supplies the
 * card orders to pay. The notify endpoints are called anonymously, and whether a provider reports
 * a payment as paid is driven by static PaidAnswer delegates. These stay null everywhere except
 * inside the paid test, which resets them in a finally block. After a notification, the order row
 * and the user's granted card or match are read back from the database.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.DouYin.API.Pay;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.User;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Order;
using QuaviNia.XTime.Wechat.Tenpay;
using Xunit;

namespace QuaviNia.XTime.SportAnalyse.Tests;

[Collection(HostCollection.Name)]
public class PayTests
{
    private readonly SportAnalyseHost _host;

    public PayTests(SportAnalyseHost host)
    {
        _host = host;
    }

    /// <summary>
    /// An application client with app id <paramref name="appId"/> and its payment of <paramref name="type"/> holding <paramref name="privateKey"/>.
    /// </summary>
    private async Task<Payments> Client(string appId, PaymentType type, string privateKey = null)
    {
        // The config holds the app id that the endpoints return as appId or appid.
        var client = Row.New<ApplicationClients>(x => { x.Title = appId; x.Config = "{\"PlatformAppId\":\"" + appId + "\"}"; });
        // The private key is null unless a test signs with it, as the DouYin signature test does.
        var payment = Row.New<Payments>(x => { x.ClientId = client.Id; x.Type = type; x.NotifyUrl = "https://x/notify"; x.CertificatePrivateKey = privateKey; x.CertificatePublicKey = "pub"; });
        await _host.Add(client, payment);
        return payment;
    }

    private Task<Orders> Order(Guid id)
    {
        return _host.Read(db => db.Orders.FindAsync(id).AsTask());
    }

    [Fact]
    public async Task Starting_a_payment_passes_the_order_number_and_cents()
    {
        var shop = await Shop.Open(_host);
        var orders = new[] { await shop.Buy(_host, shop.Vip, 2), await shop.Buy(_host, shop.Site) };
        var tenpay = await Client("wx1", PaymentType.WechatPay);
        var douyin = await Client("tt1", PaymentType.DouYinPay);
        // A DouYin payment needs the buyer's OpenId on that application client, and this login row
        // supplies it.
        await _host.Add(Row.New<UserLoginProviders>(x => { x.UserId = shop.User; x.ApplicationClientId = douyin.ClientId; x.OpenId = "open-1"; }));
        var client = _host.Client(shop.User);
        object DouYin(object orderId) => new { orderId, applicationClientId = douyin.ClientId, paymentId = douyin.Id, microAppSchema = new { path = "pages/order/index", paramsString = "{}" } };
        // 19.8 for two Vip cards becomes 1980 cents, and 300 for the Site card becomes 30000.
        foreach (var (order, cents) in orders.Zip(new[] { 1980, 30000 }))
        {
            var wx = await client.Ok("POST", "/api/app/pay/ten-pay-order", new { orderId = order["id"], paymentId = tenpay.Id });
            // The package carries the order number and the amount in cents.
            Assert.Equal(("wx1", $"prepay_id=standin_{order["no"]}_{cents}"), ((string)wx["appId"], (string)wx["package"]));
            var tt = await client.Ok("POST", "/api/app/pay/dou-yin-pay-order", DouYin(order["id"]));
            // DouYin gets the order number as out_order_no and the cents as a string total_amount.
            Assert.Equal(((string)order["no"], cents.ToString()), ((string)tt["out_order_no"], (string)tt["total_amount"]));
        }

        // Unknown order ids give 404 on both providers.
        Assert.Equal(404, (await client.Send("POST", "/api/app/pay/ten-pay-order", new { orderId = Guid.NewGuid(), paymentId = tenpay.Id })).Status);
        Assert.Equal(404, (await client.Send("POST", "/api/app/pay/dou-yin-pay-order", DouYin(Guid.NewGuid()))).Status);
        // Someone with no DouYin account on that client has no OpenId to pay with.
        Assert.Equal(404, (await _host.Client(Guid.NewGuid()).Send("POST", "/api/app/pay/dou-yin-pay-order", DouYin(orders[0]["id"]))).Status);
    }

    [Fact]
    public async Task DouYin_request_order_signatures_verify_with_the_public_key()
    {
        var shop = await Shop.Open(_host);
        var order = await shop.Buy(_host, shop.Vip, 2);
        using var rsa = RSA.Create(2048);
        // The same key is stored as PKCS#8 PEM here and as base64 of the PKCS#8 bytes below, and
        // both forms must serve for signing.
        var pem = await Client("tt-pem", PaymentType.DouYinPay, rsa.ExportPkcs8PrivateKeyPem());
        var base64 = await Client("tt-b64", PaymentType.DouYinPay, Convert.ToBase64String(rsa.ExportPkcs8PrivateKey()));
        var client = _host.Client(shop.User);
        // Checks SHA-256 RSA signatures with PKCS#1 v1.5 padding, with the signature decoded from
        // base64.
        bool Verifies(string message, string signature) => rsa.VerifyData(Encoding.UTF8.GetBytes(message), Convert.FromBase64String(signature), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);

        var signed = await client.Ok("POST", "/api/app/pay/process-request", new { orderId = order["id"], applicationClientId = pem.ClientId });
        var data = (string)signed["data"];
        // The header is a comma-separated list of key=value pairs. Splitting on the first '=' and
        // keeping the last space-separated word of each key drops any scheme word before the first
        // pair, and the values lose their quotes.
        var header = ((string)signed["header"]).Split(',').Select(x => x.Split('=', 2)).ToDictionary(x => x[0].Split(' ').Last(), x => x[1].Trim('"'));
        // The nonce is the order number itself.
        Assert.Equal(("tt-pem", (string)order["no"]), (header["appid"], header["nonce_str"]));
        // The signed text is method, path, timestamp, nonce and body, each followed by a newline.
        Assert.True(Verifies($"POST\n/requestOrder\n{header["timestamp"]}\n{order["no"]}\n{data}\n", header["signature"]));
        var request = JObject.Parse(data);
        // The request's total is 1980 cents, and its entry params JSON holds the order id.
        Assert.Equal((1980, (Guid)order["id"]), ((int)request["totalAmount"], (Guid)JObject.Parse((string)request["orderEntrySchema"]["params"])["id"]));

        // This endpoint answers with the header as plain text, whose values carry no quotes.
        var text = await client.GetStringAsync($"/api/app/pay/dou-yin-pay-sign?OrderId={order["id"]}&ApplicationClientId={base64.ClientId}");
        var sign = text.Split(',').Select(x => x.Split('=', 2)).ToDictionary(x => x[0].Split(' ').Last(), x => x[1]);
        Assert.Equal("tt-b64", sign["appid"]);
        // The exact body this endpoint signs; any change to a field, its order or its spacing
        // makes verification fail.
        string body = $$$"""{"skuList":[{"skuId":"{{{shop.Vip.Id}}}","price":1980,"quantity":1,"title":"{{{order["no"]}}}","imageList":["https://dummyimage.com/234x60"],"type":402,"tagGroupId":"302"}],"outOrderNo":"{{{order["no"]}}}","totalAmount":1980,"limitPayWayList":[],"payExpireSeconds":1800,"orderEntrySchema":{"path":"page/index/index","params":"{\"poi\":\"6601248937917548558\",\"aweme_useTemplate\":1}"}}""";
        Assert.True(Verifies($"POST\n/requestOrder\n{sign["timestamp"]}\n{sign["nonce_str"]}\n{body}\n", sign["signature"]));

        // An unknown client, or a client without a DouYin payment, is not found.
        Assert.Equal(404, (await client.Send("POST", "/api/app/pay/process-request", new { orderId = order["id"], applicationClientId = Guid.NewGuid() })).Status);
        // This client's only payment is of the Tenpay type.
        var wechat = await Client("wx-only", PaymentType.WechatPay);
        Assert.Equal(404, (await client.Send("GET", $"/api/app/pay/dou-yin-pay-sign?OrderId={order["id"]}&ApplicationClientId={wechat.ClientId}")).Status);
    }

    /// <summary>
    /// Notify URL with fixed timestamp, nonce, signature and serial number; the JSON content is
    /// URL-escaped so its braces and quotes survive the query string.
    /// </summary>
    private static string TenPay(Payments payment, string content) =>
        $"/api/app/pay-public/notify-ten-pay?paymentId={payment.Id}&timestamp=1&nonce=n&signature=s&serialNumber=x&content={Uri.EscapeDataString(content)}";

    /// <summary>
    /// The same for DouYin, without a serial number.
    /// </summary>
    private static string DouYin(Payments payment, string content) =>
        $"/api/app/pay-public/notify-dou-yin-pay?paymentId={payment.Id}&timestamp=1&nonce=n&signature=s&content={Uri.EscapeDataString(content)}";

    [Fact]
    public async Task Notifications_leave_orders_unpaid_while_the_providers_say_unpaid()
    {
        var shop = await Shop.Open(_host);
        var orders = new[] { await shop.Buy(_host, shop.Site), await shop.Buy(_host, shop.Vip) };
        var tenpay = await Client("wx2", PaymentType.WechatPay);
        var douyin = await Client("tt2", PaymentType.DouYinPay);
        var anonymous = _host.Client();
        foreach (var order in orders)
        {
            // With no PaidAnswer set, both providers answer FAIL.
            Assert.Equal("FAIL", (string)(await anonymous.Ok("POST", TenPay(tenpay, $"{{\"out_trade_no\":\"{order["no"]}\",\"transaction_id\":\"t\"}}")))["code"]);
            Assert.Equal("FAIL", (string)(await anonymous.Ok("POST", DouYin(douyin, $"{{\"out_order_no\":\"{order["no"]}\"}}")))["code"]);
            var row = await Order((Guid)order["id"]);
            // The order stays Unpaid and Pending, with no PayDate.
            Assert.Equal((PaymentStatus.Unpaid, OrderStatus.Pending, (DateTime?)null), (row.PaymentStatus, row.Status, row.PayDate));
        }

        // A payment row that was never added gives 404.
        Assert.Equal(404, (await anonymous.Send("POST", DouYin(Row.New<Payments>(), "{}"))).Status);
    }

    [Fact]
    public async Task Paid_notifications_complete_the_order_and_grant_the_card_or_the_match()
    {
        var shop = await Shop.Open(_host);
        var site = await shop.Buy(_host, shop.Site);
        var match = await shop.Buy(_host, shop.Match, 1, shop.Game.Id.ToString());
        var tenpay = await Client("wx3", PaymentType.WechatPay);
        var douyin = await Client("tt3", PaymentType.DouYinPay);
        try
        {
            // Tenpay reports paid for this payment only; DouYin reports paid only for content
            // naming the match order.
            TenpayPayStandIn.PaidAnswer = x => x.PaymentId == tenpay.Id;
            DouYinPayPublicStandIn.PaidAnswer = x => x.Content.Contains((string)match["no"]);
            var anonymous = _host.Client();
            Assert.Equal("SUCCESS", (string)(await anonymous.Ok("POST", TenPay(tenpay, $"{{\"out_trade_no\":\"{site["no"]}\",\"transaction_id\":\"wx-t1\",\"success_time\":\"2025-03-01T10:00:00+08:00\"}}")))["code"]);
            Assert.Equal("SUCCESS", (string)(await anonymous.Ok("POST", DouYin(douyin, $"{{\"out_order_no\":\"{match["no"]}\"}}")))["code"]);
        }
        finally
        {
            // The static delegates are reset even when an assertion fails, so later notification
            // tests get unpaid answers again.
            TenpayPayStandIn.PaidAnswer = null;
            DouYinPayPublicStandIn.PaidAnswer = null;
        }

        var paid = await Order((Guid)site["id"]);
        // PayDate is success_time converted to local time, and the payment id and transaction id
        // are stored on the order.
        Assert.Equal((PaymentStatus.Payd, OrderStatus.Completed, DateTimeOffset.Parse("2025-03-01T10:00:00+08:00").LocalDateTime, tenpay.Id, "wx-t1"), (paid.PaymentStatus, paid.Status, paid.PayDate.Value, paid.PaymentId.Value, paid.TransactionId));
        Assert.NotNull(paid.FinishTime);
        var byDouYin = await Order((Guid)match["id"]);
        Assert.Equal((PaymentStatus.Payd, OrderStatus.Completed), (byDouYin.PaymentStatus, byDouYin.Status));
        Assert.NotNull(byDouYin.PayDate);
        // Exactly one held card, the Site card, so the Match-card order granted no card.
        Assert.Equal(shop.Site.Id, (await _host.Read(db => db.UserVipCards.SingleAsync(x => x.UserId == shop.User))).VipCardId);
        // Exactly one bought match, the game named in the Match-card order.
        Assert.Equal(shop.Game.Id, (await _host.Read(db => db.UserVipMatches.SingleAsync(x => x.UserId == shop.User))).MatchId);
    }
}
