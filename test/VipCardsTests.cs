/*
 * Tests that drive card groups, cards, users' held cards, bought matches and the current user's
 * info through real HTTP calls on the shared host. Each test seeds rows through the Group, Card
 * and Held builders and `_host.Add`, then calls endpoints as an admin, an anonymous or a signed-in
 * client and checks the parsed JSON. All tests share one database, so each one filters by fresh
 * sport, channel or user ids, which keeps rows seeded by the other tests out of its results.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Public;
using QuaviNia.XTime.SportAnalyse.VipCard;
using Volo.Abp.Identity;
using Xunit;

namespace QuaviNia.XTime.SportAnalyse.Tests;

/// <summary>
/// Card groups, cards, users' cards, bought matches and the current user through HTTP.
/// </summary>
[Collection(HostCollection.Name)]
public class VipCardsTests
{
    private readonly SportAnalyseHost _host;
    private readonly HttpClient _admin;

    /// <summary>
    /// xUnit passes the collection's single host here. `_admin` is signed in under a new random id,
    /// so these tests rely on the admin endpoints answering 200 for any signed-in user.
    /// </summary>
    public VipCardsTests(SportAnalyseHost host)
    {
        _host = host;
        _admin = host.Client(Guid.NewGuid());
    }

    /// <summary>
    /// Takes the "title" of each element in order. An element without one gives null rather than
    /// failing.
    /// </summary>
    private static string[] Titles(JToken items)
    {
        return items.Select(x => (string)x["title"]).ToArray();
    }

    /// <summary>
    /// Code is set to the title as well. Status defaults to Normal, so only the disabled rows a
    /// test asks for are filtered out.
    /// </summary>
    private static VipCardGroups Group(Guid sportId, Guid channelId, string title, int sort = 0, CommonStatus status = CommonStatus.Normal)
    {
        return Row.New<VipCardGroups>(x => { x.SportId = sportId; x.ChannelId = channelId; x.Title = title; x.Code = title; x.Sort = sort; x.Status = status; });
    }

    /// <summary>
    /// Copies the group's SportId and ChannelId onto the card, so sport and channel filters see the
    /// card where they see its group.
    /// </summary>
    private static VipCards Card(VipCardGroups group, string title, int sort = 0, CommonStatus status = CommonStatus.Normal)
    {
        return Row.New<VipCards>(x => { x.GroupId = group.Id; x.SportId = group.SportId; x.ChannelId = group.ChannelId; x.Title = title; x.Sort = sort; x.Status = status; });
    }

    /// <summary>
    /// StartTime is always 30 days back and EndDate is `days` from now, so a negative `days` gives
    /// a past end. For example, -1 ends yesterday.
    /// </summary>
    private static UserVipCards Held(Guid userId, VipCards card, string number, double days, UserVipCardStatus status = UserVipCardStatus.Active)
    {
        return Row.New<UserVipCards>(x => { x.UserId = userId; x.VipCardId = card.Id; x.VipNumber = number; x.StartTime = DateTime.Now.AddDays(-30); x.EndDate = DateTime.Now.AddDays(days); x.Status = status; });
    }

    [Fact]
    public async Task Vip_card_groups_admin_page_through_http()
    {
        Guid sportId = Guid.NewGuid();
        // Three groups share the sport, one of them disabled. The basketball group has another
        // sport, so it must never appear.
        await _host.Add(Group(sportId, Guid.NewGuid(), "足球月卡"), Group(sportId, Guid.NewGuid(), "足球年卡"),
            Group(sportId, Guid.NewGuid(), "停用组", status: CommonStatus.Disabled), Group(Guid.NewGuid(), Guid.NewGuid(), "篮球月卡"));
        string page = $"/api/app/vip-card-groups-admin/page?SportId={sportId}&PageIndex=1&PageSize=10";
        // The titles are sorted before comparing, so only membership is checked here, not the
        // page's order. The disabled group is included when no Status is given.
        Assert.Equal(new[] { "停用组", "足球年卡", "足球月卡" }, Titles((await _admin.Ok("GET", page))["items"]).OrderBy(x => x));
        Assert.Equal(new[] { "足球年卡", "足球月卡" }, Titles((await _admin.Ok("GET", page + "&Status=1"))["items"]).OrderBy(x => x));
        var year = await _admin.Ok("GET", page + $"&Keyword={Uri.EscapeDataString("年")}");
        // The keyword matches only the year-card title, so both totalCount and the single item are
        // pinned.
        Assert.Equal((1, "足球年卡"), ((int)year["totalCount"], (string)year["items"][0]["title"]));
    }

    [Fact]
    public async Task Vip_cards_admin_insert_shows_in_sport_page_and_channel_list_through_http()
    {
        var group = Group(Guid.NewGuid(), Guid.NewGuid(), "足球月卡");
        await _host.Add(group);
        var a = await _admin.Ok("POST", "/api/app/vip-cards-admin", new { groupId = group.Id, title = "月卡A", price = 30, sort = 2, status = 1, rightsConfig = new { playTypes = new[] { 1, 2 }, rights = "r" } });
        await _admin.Ok("POST", "/api/app/vip-cards-admin", new { groupId = group.Id, title = "月卡B", price = 40, sort = 5, status = 1 });

        var page = await _admin.Ok("GET", $"/api/app/vip-cards-admin/page?SportId={group.SportId}&PageIndex=1&PageSize=10");
        // The page orders by sort descending: B (sort 5) comes before A (sort 2).
        Assert.Equal(new[] { "月卡B", "月卡A" }, Titles(page["items"]));
        Assert.Equal("足球月卡", (string)page["items"][0]["group"]["title"]);
        var selected = await _admin.Ok("POST", $"/api/app/vip-cards-admin/{a["id"]}/select");
        // Select returns the rightsConfig as posted, with rights "r" and two play types. An
        // unknown id answers 404.
        Assert.Equal(("r", 2, group.Id), ((string)selected["rightsConfig"]["rights"], selected["rightsConfig"]["playTypes"].Count(), (Guid)selected["groupId"]));
        Assert.Equal(404, (await _admin.Send("POST", $"/api/app/vip-cards-admin/{Guid.NewGuid()}/select")).Status);

        // An anonymous client reads the public list. Both cards sit under the channel's only
        // group.
        var list = await _host.Client().Ok("GET", $"/api/app/vip-cards-public/list?channelId={group.ChannelId}");
        Assert.Equal(new[] { "月卡B", "月卡A" }, Titles(list.Single()["cards"]));
    }

    [Fact]
    public async Task Vip_cards_admin_page_filters_and_needs_the_group()
    {
        Guid sportId = Guid.NewGuid();
        var month = Group(sportId, Guid.NewGuid(), "月卡组");
        var year = Group(sportId, Guid.NewGuid(), "年卡组");
        // This card points to a group id that was never stored. With Sort 9 it would come first,
        // so its absence shows the page needs the group row.
        var orphan = Row.New<VipCards>(x => { x.GroupId = Guid.NewGuid(); x.SportId = sportId; x.Title = "无组卡"; x.Sort = 9; });
        await _host.Add(month, year, orphan, Card(month, "月卡", 3), Card(month, "月卡停用", 2, CommonStatus.Disabled), Card(year, "年卡", 1));

        string page = $"/api/app/vip-cards-admin/page?SportId={sportId}&PageIndex=1&PageSize=10";
        Assert.Equal(new[] { "月卡", "月卡停用", "年卡" }, Titles((await _admin.Ok("GET", page))["items"]));
        Assert.Equal(new[] { "月卡", "年卡" }, Titles((await _admin.Ok("GET", page + "&Status=1"))["items"]));
        Assert.Equal(new[] { "年卡" }, Titles((await _admin.Ok("GET", page + $"&GroupId={year.Id}"))["items"]));
        // An empty GroupId acts as no filter and returns all three cards that have a group.
        Assert.Equal(3, (int)(await _admin.Ok("GET", page + $"&GroupId={Guid.Empty}"))["totalCount"]);
        Assert.Equal(new[] { "月卡停用" }, Titles((await _admin.Ok("GET", page + $"&Keyword={Uri.EscapeDataString("停")}"))["items"]));
        // Inserting under an unknown group answers 404 instead of creating an orphan card.
        Assert.Equal(404, (await _admin.Send("POST", "/api/app/vip-cards-admin", new { groupId = Guid.NewGuid(), title = "x" })).Status);
    }

    [Fact]
    public async Task Vip_cards_public_list_of_a_channel_through_http()
    {
        Guid sportId = Guid.NewGuid(), channelId = Guid.NewGuid();
        var month = Group(sportId, channelId, "月卡组", 1);
        var year = Group(sportId, channelId, "年卡组", 5);
        var off = Group(sportId, channelId, "停用组", 9, CommonStatus.Disabled);
        await _host.Add(month, year, off, Card(month, "月卡A", 1), Card(month, "月卡B", 2), Card(month, "停用卡", 3, CommonStatus.Disabled), Card(off, "停用组卡"));

        var list = await _host.Client().Ok("GET", $"/api/app/vip-cards-public/list?channelId={channelId}");
        // Groups come by sort descending, year (5) before month (1). The disabled group is left
        // out even though it has a card.
        Assert.Equal(new[] { "年卡组", "月卡组" }, Titles(list));
        // The year group has no cards but is still listed beside a group that has some.
        Assert.Empty(list[0]["cards"]);
        Assert.Equal(new[] { "月卡B", "月卡A" }, Titles(list[1]["cards"]));
    }

    [Fact]
    public async Task Vip_cards_public_list_errors_are_friendly()
    {
        var lonely = Group(Guid.NewGuid(), Guid.NewGuid(), "无卡组");
        await _host.Add(lonely);
        // Each query here is refused: an empty id, no id, an unknown channel, and a channel whose
        // only group has no cards.
        foreach (string query in new[] { $"channelId={Guid.Empty}", "", $"channelId={Guid.NewGuid()}", $"channelId={lonely.ChannelId}" })
        {
            var (status, body) = await _host.Client().Send("GET", "/api/app/vip-cards-public/list?" + query);
            Assert.Equal(403, status);
            Assert.NotEmpty((string)body["error"]["message"]);
        }
    }

    [Fact]
    public async Task User_vip_cards_page_active_first_then_preferred_group_then_sort_through_http()
    {
        Guid userId = Guid.NewGuid();
        var month = Group(Guid.NewGuid(), Guid.NewGuid(), "月卡组");
        var year = Group(month.SportId, month.ChannelId, "年卡组");
        VipCards a = Card(month, "A", 2), b = Card(month, "B", 5), y = Card(year, "Y", 1), z = Card(year, "Z", 9);
        // Expected order: active cards first, then the preferred group, then card sort descending.
        // The end dates do not decide it: vY ends last but sorts after vB (sort 5) and vA (sort
        // 2). The other user's card must never show.
        await _host.Add(month, year, a, b, y, z, Held(userId, a, "vA", 5), Held(userId, y, "vY", 20),
            Held(userId, z, "vZ", -1, UserVipCardStatus.Expired), Held(userId, b, "vB", 2), Held(Guid.NewGuid(), b, "other", 2));

        var client = _host.Client(userId);
        string page = $"/api/app/user-vip-cards/page?UserId={userId}&MaxResultCount=10";
        Func<JToken, string[]> numbers = p => p["items"].Select(x => (string)x["vipNumber"]).ToArray();
        Assert.Equal(new[] { "vB", "vA", "vY", "vZ" }, numbers(await client.Ok("GET", page)));
        // With the year group preferred, its active vY moves to the front. The expired vZ, also in
        // that group, stays last.
        Assert.Equal(new[] { "vY", "vB", "vA", "vZ" }, numbers(await client.Ok("GET", page + $"&VipGroupId={year.Id}")));
        Assert.Equal(new[] { "vZ" }, numbers(await client.Ok("GET", page + "&Status=2")));
        var active = await client.Ok("GET", page.Replace("MaxResultCount=10", "SkipCount=1&MaxResultCount=1") + "&Status=1");
        // Status=1 counts the three active cards of this user. Skipping one leaves vA as the
        // second.
        Assert.Equal((3, "vA"), ((int)active["totalCount"], numbers(active).Single()));
    }

    [Fact]
    public async Task User_vip_matches_crud_through_http()
    {
        Guid userId = Guid.NewGuid(), cardId = Guid.NewGuid(), orderId = Guid.NewGuid();
        var client = _host.Client(userId);
        var first = await client.Ok("POST", "/api/app/user-vip-matches", new { userId, matchId = Guid.NewGuid(), cardId, orderId });
        var second = await client.Ok("POST", "/api/app/user-vip-matches", new { userId, matchId = Guid.NewGuid(), cardId, orderId });
        var list = await client.Ok("GET", "/api/app/user-vip-matches/list?MaxResultCount=10&Sorting=CreationTime desc");
        // Only the first two items are checked, because the newest come first and the shared table
        // may hold other rows.
        Assert.Equal(new[] { second["id"], first["id"] }.Select(x => (Guid)x), list["items"].Take(2).Select(x => (Guid)x["id"]));

        string url = $"/api/app/user-vip-matches/{first["id"]}";
        Guid matchId = Guid.NewGuid();
        // The PUT body carries only matchId. The GET afterwards shows userId and cardId unchanged.
        await client.Ok("PUT", url, new { matchId });
        var got = await client.Ok("GET", url);
        Assert.Equal((matchId, userId, cardId), ((Guid)got["matchId"], (Guid)got["userId"], (Guid)got["cardId"]));
        await client.Ok("DELETE", url);
        Assert.Equal(404, (await client.Send("GET", url)).Status);
    }

    [Fact]
    public async Task User_vip_matches_need_sign_in_and_a_known_id()
    {
        string url = $"/api/app/user-vip-matches/{Guid.NewGuid()}";
        // Without a bearer token, POST and DELETE answer 401.
        Assert.Equal(401, (await _host.Client().Send("POST", "/api/app/user-vip-matches", new { userId = Guid.NewGuid() })).Status);
        Assert.Equal(401, (await _host.Client().Send("DELETE", url)).Status);
        Assert.Equal(404, (await _admin.Send("GET", url)).Status);
        Assert.Equal(404, (await _admin.Send("PUT", url, new { matchId = Guid.NewGuid() })).Status);
        // Signed in, GET and PUT on an unknown id answer 404, while DELETE on the same id still
        // succeeds.
        await _admin.Ok("DELETE", url);
    }

    [Fact]
    public async Task Current_user_info_with_the_latest_valid_card_per_group_through_http()
    {
        var user = Row.New<IdentityUser>(x => { x.UserName = "alice"; x.Email = "a@x.cn"; x.Name = "Alice"; });
        Guid userId = user.Id;
        // Sex and Avatar live in ExtraProperties and are read back as the profile's sex and
        // avatar.
        user.ExtraProperties["Sex"] = 2;
        user.ExtraProperties["Avatar"] = "http://img/a.png";
        var month = Group(Guid.NewGuid(), Guid.NewGuid(), "月卡组");
        var year = Group(month.SportId, month.ChannelId, "年卡组");
        VipCards a = Card(month, "A"), b = Card(month, "B"), y = Card(year, "Y");
        UserVipCards latest = Held(userId, a, "vA", 5);
        await _host.Add(user, month, year, a, b, y, latest, Held(userId, b, "vB", 2), Held(userId, y, "vY", 20));

        var info = await _host.Client(userId).Ok("GET", "/api/app/users/current-user-info");
        Assert.Equal(("alice", "Alice", 2, "http://img/a.png"), ((string)info["userName"], (string)info["name"], (int)info["sex"], (string)info["avatar"]));
        // One card is expected per group. The month group holds vA (5 days) and vB (2 days), and
        // the later-ending vA is kept. Sorting by expiration puts that month group (5 days) before
        // the year group (20 days).
        var cards = info["vipCards"].OrderBy(x => (DateTime)x["expirationTime"]).ToList();
        Assert.Equal(new[] { "月卡组", "年卡组" }, cards.Select(x => (string)x["groupTitle"]));
        // Compared within a millisecond, since the stored time need not keep every tick of
        // DateTime.Now.
        Assert.Equal(latest.EndDate, (DateTime)cards[0]["expirationTime"], TimeSpan.FromMilliseconds(1));
        // Without sign-in the endpoint answers 403 with a message rather than 401.
        var (status, body) = await _host.Client().Send("GET", "/api/app/users/current-user-info");
        Assert.Equal(403, status);
        Assert.NotEmpty((string)body["error"]["message"]);
    }

    [Fact]
    public async Task Current_user_info_skips_expired_and_disabled_cards_and_rejects_a_bad_sex()
    {
        var user = Row.New<IdentityUser>(x => x.UserName = "bob");
        // `absent` has cards but no user row. `badSex` has a user row whose Sex is a string, not a
        // number.
        Guid absent = Guid.NewGuid(), badSex = user.Id;
        user.ExtraProperties["Sex"] = "male";
        var open = Group(Guid.NewGuid(), Guid.NewGuid(), "开放组");
        var off = Group(open.SportId, open.ChannelId, "停用组", status: CommonStatus.Disabled);
        VipCards a = Card(open, "A"), b = Card(open, "B"), c = Card(off, "C");
        await _host.Add(user, open, off, a, b, c, Held(absent, a, "vA", 3), Held(absent, b, "expired", -1), Held(absent, c, "offGroup", 30));

        // No user record: the profile stays empty, the cards are still read.
        var info = await _host.Client(absent).Ok("GET", "/api/app/users/current-user-info");
        Assert.Null((string)info["userName"]);
        // Of the three cards, the expired one and the one in the disabled group are skipped,
        // leaving only the open group.
        Assert.Equal("开放组", (string)info["vipCards"].Single()["groupTitle"]);
        // A Sex value that is not a number makes the whole call fail with 403.
        Assert.Equal(403, (await _host.Client(badSex).Send("GET", "/api/app/users/current-user-info")).Status);
    }
}
