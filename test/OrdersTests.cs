/*
 * Checks the order endpoints of the app and admin APIs over HTTP against a shared
 * SportAnalyseHost. Shop.Open seeds one channel with card groups, cards and a match, and Shop.Buy
 * places card orders as the shop's buyer. Each test opens its own shop, so its fresh channel and
 * user ids keep page contents and counts free of rows written by other tests on the same host.
 * Extra rows such as earlier orders, held cards, bought matches and inviter links are written
 * directly through Add or Seed before the endpoint under test is called. Results come back as JSON
 * tokens and are checked field by field.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.Site.User;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Order;
using QuaviNia.XTime.SportAnalyse.Public;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.SportAnalyse.VipCard;
using Xunit;

namespace QuaviNia.XTime.SportAnalyse.Tests;

/// <summary>
/// A channel with card groups, cards (Vip 9.9, Site 300 with commissions, Match 5, one off sale, one limited to 2)
/// and a match that started yesterday, and a fresh buyer.
/// </summary>
public class Shop
{
    public Guid Channel { get; } = Guid.NewGuid();
    /// <summary>
    /// The buyer: Buy sends requests as this user, and seeded orders, held cards and bought matches
    /// name it.
    /// </summary>
    public Guid User { get; } = Guid.NewGuid();
    public VipCards Vip { get; private set; }
    public VipCards Site { get; private set; }
    public VipCards Match { get; private set; }
    public VipCards OffSale { get; private set; }
    public VipCards Limited { get; private set; }
    public Matches Game { get; private set; }

    public static async Task<Shop> Open(SportAnalyseHost host)
    {
        var shop = new Shop();
        var section = Row.New<Sections>(x => { x.Title = "英超"; x.ICO = "s.png"; });
        var home = Row.New<Teams>(x => x.Name = "主队");
        var away = Row.New<Teams>(x => x.Name = "客队");
        // The order detail test needs an already started match in the card's section, hence the
        // start time one day back.
        shop.Game = Row.New<Matches>(x => { x.SectionId = section.Id; x.HomeTeamId = home.Id; x.VisitingTeamId = away.Id; x.StartTime = DateTime.Now.AddDays(-1); });
        // Each card copies its group's Value as its Category, so a card's category always matches
        // its group.
        VipCardGroups Group(VipCardCategory value) => Row.New<VipCardGroups>(x => { x.ChannelId = shop.Channel; x.Value = value; x.Title = value.ToString(); x.Status = CommonStatus.Normal; });
        var vip = Group(VipCardCategory.Vip);
        var site = Group(VipCardCategory.Site);
        var match = Group(VipCardCategory.Match);
        // Every card gets the shop's section, which is what links a held Vip card to the match in
        // the order detail test.
        VipCards Card(VipCardGroups group, decimal price, string rights, CommonStatus status = CommonStatus.Normal, int limit = 0) => Row.New<VipCards>(x =>
        {
            x.ChannelId = shop.Channel; x.GroupId = group.Id; x.Category = group.Value; x.Title = group.Title; x.Price = price;
            x.RightsConfig = rights; x.Status = status; x.LimitBuyCount = limit; x.SectionId = section.Id;
        });
        shop.Vip = Card(vip, 9.9m, "{\"Rights\":\"月卡\",\"EquityConfigs\":[{\"Equity\":1},{\"Equity\":9}]}");
        // Commission configs per inviter layer, used by the distribution test with a total of 200.
        shop.Site = Card(site, 300m, "{\"Rights\":\"年卡\",\"Distribution\":{\"Configs\":[{\"Layer\":1,\"Type\":1,\"Value\":500},{\"Layer\":1,\"Type\":2,\"Value\":1},{\"Layer\":2,\"Type\":2,\"Value\":1250}]}}");
        shop.Match = Card(match, 5m, "{\"Rights\":\"单场\",\"EquityConfigs\":[{\"Equity\":2},{\"Equity\":3}]}");
        // Disabled, so ordering it is answered with 403.
        shop.OffSale = Card(vip, 1m, null, CommonStatus.Disabled);
        shop.Limited = Card(vip, 2m, null, limit: 2);
        // A second group of the Vip kind in the channel: a card joins its own group only.
        await host.Add(section, home, away, shop.Game, vip, site, match, Group(VipCardCategory.Vip),
            shop.Vip, shop.Site, shop.Match, shop.OffSale, shop.Limited);
        return shop;
    }

    /// <summary>
    /// Orders <paramref name="count"/> of <paramref name="card"/> (optionally for a match) and returns the new order.
    /// </summary>
    public Task<JToken> Buy(SportAnalyseHost host, VipCards card, int count = 1, string match = null)
    {
        // The count multiplies the card price, and a match id, when given, is sent as
        // additionalInfo, which detail and list pages later resolve into a match.
        return host.Client(User).Ok("POST", "/api/app/orders", new { category = OrderCategory.VipCard, channelId = Channel, goodsId = card.Id, count, additionalInfo = match });
    }
}

/// <summary>
/// Runs in the HostCollection and shares its SportAnalyseHost with the other classes there.
/// </summary>
[Collection(HostCollection.Name)]
public class OrdersTests
{
    private readonly SportAnalyseHost _host;

    public OrdersTests(SportAnalyseHost host)
    {
        _host = host;
    }

    [Fact]
    public async Task Orders_charge_card_price_times_count_or_the_code_amount()
    {
        var shop = await Shop.Open(_host);
        // Two Vip cards at 9.9 are charged 19.8; one Site card is charged 300.
        var vip = await shop.Buy(_host, shop.Vip, 2);
        var site = await shop.Buy(_host, shop.Site);
        // A redemption-code order has no card behind it: its goodsId is random and the charge is
        // the totalAmount sent, 12.5.
        var code = await _host.Client(shop.User).Ok("POST", "/api/app/orders", new { category = OrderCategory.RedemptionCode, channelId = shop.Channel, goodsId = Guid.NewGuid(), count = 1, totalAmount = 12.5m });
        Assert.Equal(new[] { 19.8m, 300m, 12.5m }, new[] { vip, site, code }.Select(x => (decimal)x["totalPayMoney"]));
        Assert.All(new[] { vip, site, code }, x => Assert.True(!string.IsNullOrEmpty((string)x["no"]) && (int)x["status"] == 0 && (int)x["paymentStatus"] == 0));
        // A VipCard order for an unknown card id is answered with 404 instead of being created.
        var (status, _) = await _host.Client(shop.User).Send("POST", "/api/app/orders", new { category = OrderCategory.VipCard, channelId = shop.Channel, goodsId = Guid.NewGuid(), count = 1 });
        Assert.Equal(404, status);
    }

    [Fact]
    public async Task Cards_off_sale_or_bought_up_to_their_limit_are_refused()
    {
        var shop = await Shop.Open(_host);
        var client = _host.Client(shop.User);
        object Order(VipCards card) => new { category = OrderCategory.VipCard, channelId = shop.Channel, goodsId = card.Id, count = 1 };
        Assert.Equal(403, (await client.Send("POST", "/api/app/orders", Order(shop.OffSale))).Status);
        // Earlier orders of the Limited card, each with only a creator, promotion code and status
        // set.
        Orders Earlier(string code, OrderStatus status) => Row.New<Orders>(x => { x.CreatorId = shop.User; x.GoodsId = shop.Limited.Id; x.PromotionCode = code; x.Status = status; });
        // Only earlier orders of the card with a promotion code that are not cancelled count towards the limit of 2.
        await _host.Add(Earlier("A", OrderStatus.Completed), Earlier("B", OrderStatus.Cancelled), Earlier(null, OrderStatus.Completed));
        // Only A counts here, one below the limit, so the order goes through at the card price of
        // 2.
        Assert.Equal(2m, (decimal)(await client.Ok("POST", "/api/app/orders", Order(shop.Limited)))["totalPayMoney"]);
        await _host.Add(Earlier("C", OrderStatus.Pending));
        // A and C now make two counted orders, reaching the limit, so the next order is refused.
        Assert.Equal(403, (await client.Send("POST", "/api/app/orders", Order(shop.Limited))).Status);
    }

    [Fact]
    public async Task Order_detail_is_the_users_own_with_card_group_and_bought_match()
    {
        var shop = await Shop.Open(_host);
        // A bought match on the Match card lets the detail resolve the ordered game.
        await _host.Add(new UserVipMatches { UserId = shop.User, ChannelId = shop.Channel, CardId = shop.Match.Id, MatchId = shop.Game.Id });
        var withMatch = await shop.Buy(_host, shop.Vip, 1, shop.Game.Id.ToString());
        var plain = await shop.Buy(_host, shop.Vip);
        var detail = await _host.Client(shop.User).Ok("POST", $"/api/app/orders/{withMatch["id"]}/select");
        // The detail's card category is its group, identified by the group id.
        Assert.Equal(shop.Vip.GroupId, (Guid)detail["vipCard"]["category"]["id"]);
        Assert.Equal(shop.Game.Id, (Guid)detail["match"]["id"]);
        Assert.Equal("主队", (string)detail["match"]["homeTeam"]["title"]);
        // Without a match id in the order, the detail's match is null.
        Assert.Equal(JTokenType.Null, (await _host.Client(shop.User).Ok("POST", $"/api/app/orders/{plain["id"]}/select"))["match"].Type);
        // Another user asking for this order gets 404, so details are limited to the creator's own
        // orders.
        Assert.Equal(404, (await _host.Client(Guid.NewGuid()).Send("POST", $"/api/app/orders/{plain["id"]}/select")).Status);
        // An order without a card.
        var code = await _host.Client(shop.User).Ok("POST", "/api/app/orders", new { category = OrderCategory.RedemptionCode, channelId = shop.Channel, goodsId = Guid.NewGuid(), count = 1, totalAmount = 18.88m });
        var codeDetail = await _host.Client(shop.User).Ok("POST", $"/api/app/orders/{code["id"]}/select");
        // The code order reports the totalAmount sent and no card.
        Assert.Equal((18.88m, JTokenType.Null), ((decimal)codeDetail["totalAmount"], codeDetail["vipCard"].Type));
    }

    [Fact]
    public async Task Order_detail_match_comes_from_a_held_card_and_not_for_free()
    {
        var shop = await Shop.Open(_host);
        // The order names the game, yet the detail shows it only when the buyer has access to it.
        var order = await shop.Buy(_host, shop.Vip, 1, shop.Game.Id.ToString());
        string url = $"/api/app/orders/{order["id"]}/select";
        // No bought matches nor cards: only matches of no section are free, so none here.
        Assert.Equal(JTokenType.Null, (await _host.Client(shop.User).Ok("POST", url))["match"].Type);
        // Holding the ordered card: started matches of the card's section.
        await _host.Add(Row.New<UserVipCards>(x => { x.UserId = shop.User; x.VipCardId = shop.Vip.Id; x.Status = UserVipCardStatus.Active; }));
        Assert.Equal(shop.Game.Id, (Guid)(await _host.Client(shop.User).Ok("POST", url))["match"]["id"]);
    }

    [Fact]
    public async Task Order_lists_page_newest_first_with_the_status_filter()
    {
        var shop = await Shop.Open(_host);
        var client = _host.Client(shop.User);
        var first = await shop.Buy(_host, shop.Vip);
        var second = await shop.Buy(_host, shop.Vip, 1, shop.Game.Id.ToString());
        await shop.Buy(_host, shop.Site);
        // Only the two Vip-card orders count here; the Site-card order is left out of this page.
        var vip = await client.Ok("GET", $"/api/app/orders/vip-card-order-page?ChannelId={shop.Channel}&PageIndex=1&PageSize=10");
        Assert.Equal(2, (int)vip["totalCount"]);
        // Newest first, so second comes before first.
        Assert.Equal(new[] { second["id"], first["id"] }.Select(x => (Guid)x), vip["items"].Select(x => (Guid)x["id"]));
        Assert.Equal(shop.Game.Id, (Guid)vip["items"][0]["match"]["id"]);

        // Creation times are set hours back, so the list order does not depend on insertion order.
        Orders Money(decimal total, OrderStatus status, int hoursAgo) => Row.New<Orders>(x =>
        {
            x.CreatorId = shop.User; x.ChannelId = shop.Channel; x.Category = OrderCategory.RealMoney; x.TotalPayMoney = total;
            x.Status = status; x.CreationTime = DateTime.Now.AddHours(-hoursAgo);
        });
        // Created 2, 1 and 3 hours ago, so newest first the totals read 20, 50, 30.
        await _host.Add(Money(50, OrderStatus.Completed, 2), Money(20, OrderStatus.Pending, 1), Money(30, OrderStatus.Completed, 3));
        string recharge = $"/api/app/orders/recharge-page?ChannelId={shop.Channel}";
        Assert.Equal(new[] { 20m, 50m, 30m }, (await client.Ok("GET", recharge))["items"].Select(x => (decimal)x["totalPayMoney"]));
        // Status=1 keeps the two completed orders, 50 and 30; page 2 with page size 1 holds the
        // second of them, 30.
        var completed = await client.Ok("GET", recharge + "&Status=1&PageIndex=2&PageSize=1");
        Assert.Equal(2, (int)completed["totalCount"]);
        Assert.Equal(30m, (decimal)completed["items"].Single()["totalPayMoney"]);

        await client.Ok("POST", "/api/app/orders", new { category = OrderCategory.RedemptionCode, channelId = shop.Channel, goodsId = Guid.NewGuid(), count = 1, totalAmount = 1m });
        await client.Ok("POST", "/api/app/orders", new { category = OrderCategory.RedemptionCode, channelId = shop.Channel, goodsId = Guid.NewGuid(), count = 1, totalAmount = 2m });
        // Status=0 matches these pending orders; the pending card orders are not listed, which
        // leaves only 2 then 1, newest first.
        var reward = await client.Ok("GET", $"/api/app/orders/reward-page?ChannelId={shop.Channel}&Status=0");
        Assert.Equal(new[] { 2m, 1m }, reward["items"].Select(x => (decimal)x["totalPayMoney"]));
    }

    [Fact]
    public async Task Admin_reads_an_order_and_pages_card_orders_by_user_payment_and_category()
    {
        var shop = await Shop.Open(_host);
        // The admin client is a fresh user id unrelated to the buyer.
        var client = _host.Client(Guid.NewGuid());
        var vip = await shop.Buy(_host, shop.Vip, 2);
        var match = await shop.Buy(_host, shop.Match, 1, shop.Game.Id.ToString());
        var site = await shop.Buy(_host, shop.Site);
        // Marks only the Match-card order as paid, so PayState=1 has exactly one order to find.
        await _host.Seed(async db => (await db.Orders.FindAsync((Guid)match["id"])).PaymentStatus = PaymentStatus.Payd);
        Assert.Equal(19.8m, (decimal)(await client.Ok("POST", $"/api/app/orders-admin/{vip["id"]}/select"))["totalPayMoney"]);

        string url = $"/api/app/orders-admin/vip-card-order-page?UserId={shop.User}";
        var all = await client.Ok("GET", url);
        // All card categories for the user, newest first: site, match, vip.
        Assert.Equal(new[] { site, match, vip }.Select(x => (Guid)x["id"]), all["items"].Select(x => (Guid)x["id"]));
        // items[2] is the Vip order; of its card's equities 1 and 9, only 1 comes back.
        Assert.Equal(new[] { 1 }, all["items"][2]["goods"]["equityConfigs"].Select(x => (int)x["equity"]));
        var paid = (await client.Ok("GET", url + "&PayState=1"))["items"].Single();
        Assert.Equal((int)VipCardCategory.Match, (int)paid["goods"]["category"]);
        Assert.Equal("客队", (string)paid["match"]["visitingTeam"]["title"]);
        // Category=3 leaves only the Site-card order.
        Assert.Equal((Guid)site["id"], (Guid)(await client.Ok("GET", url + "&Category=3"))["items"].Single()["id"]);
    }

    [Fact]
    public async Task Commissions_are_paid_per_inviter_layer_by_rate_or_fixed_amount()
    {
        var shop = await Shop.Open(_host);
        // near and far are the buyer's inviters on layers 1 and 2; a third inviter sits on layer
        // 3.
        Guid near = Guid.NewGuid(), far = Guid.NewGuid();
        UserRelationships Inviter(Guid inviter, int layer) => Row.New<UserRelationships>(x => { x.UserId = shop.User; x.InviterId = inviter; x.Layer = layer; });
        await _host.Add(Inviter(near, 1), Inviter(far, 2), Inviter(Guid.NewGuid(), 3));
        var client = _host.Client(Guid.NewGuid());
        // Commissions are computed from the query's creator, card and TotalPayMoney of 200, not
        // from a stored order.
        string Url(Guid? creator) => $"/api/app/orders-admin/vip-card-order-distribution?CreatorId={creator}&GoodsId={shop.Site.Id}&TotalPayMoney=200";
        var list = await client.Ok("GET", Url(shop.User));
        // With the Site card's configs, layer 1 gets 10, matching 200 × 500 / 10000, and layer 2
        // gets 12.5, matching 1250 / 100; the layer-1 Type 2 entry adds nothing, and the layer-3
        // inviter, with no config, is not listed.
        Assert.Equal(new[] { (near, 10m), (far, 12.5m) }, list.Select(x => ((Guid)x["userId"], (decimal)x["commission"])));
        // A creator with no inviters gets an empty list.
        Assert.Empty(await client.Ok("GET", Url(Guid.NewGuid())));
        // An empty creator id is refused with 403.
        Assert.Equal(403, (await client.Send("GET", Url(Guid.Empty))).Status);
    }

    [Fact]
    public async Task Order_payments_are_created_read_updated_and_deleted()
    {
        var client = _host.Client(Guid.NewGuid());
        var a = (Guid)(await client.Ok("POST", "/api/app/order-payments", new { }))["id"];
        var b = (Guid)(await client.Ok("POST", "/api/app/order-payments", new { }))["id"];
        // The large MaxResultCount keeps a on the page despite payments made by other tests.
        var list = await client.Ok("GET", "/api/app/order-payments/list?MaxResultCount=100");
        Assert.Contains(a, list["items"].Select(x => (Guid)x["id"]));
        Assert.Equal(b, (Guid)(await client.Ok("PUT", $"/api/app/order-payments/{b}", new { }))["id"]);
        // After the delete, reading a gives 404 while b remains readable.
        await client.Ok("DELETE", $"/api/app/order-payments/{a}");
        Assert.Equal(404, (await client.Send("GET", $"/api/app/order-payments/{a}")).Status);
        Assert.Equal(b, (Guid)(await client.Ok("GET", $"/api/app/order-payments/{b}"))["id"]);
        // A client made without a user id is answered with 401.
        Assert.Equal(401, (await _host.Client().Send("POST", "/api/app/order-payments", new { })).Status);
    }
}
