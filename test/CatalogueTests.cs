/*
 * Drives the catalogue admin and member endpoints over HTTP and checks paging, ordering, filters,
 * and the 404 and 401 answers. Rows are either posted through the API or written straight into the
 * database with Row.New and _host.Add, then read back through page and select calls. Every test
 * works in its own fresh channel, sport, region or season id, because all test classes of the
 * collection share one host and one database. Each paged list checked here comes back in
 * descending Sort order.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Public;
using QuaviNia.XTime.SportAnalyse.Sport;
using Xunit;

namespace QuaviNia.XTime.SportAnalyse.Tests;

/// <summary>
/// Catalogue admin through HTTP: companies, sections, source sites and season rounds.
/// </summary>
[Collection(HostCollection.Name)]
public class CatalogueTests
{
    /// <summary>
    /// Host fixture shared by every class in the collection. Its database keeps rows from other
    /// tests, so every query here is scoped by ids this test just created.
    /// </summary>
    private readonly SportAnalyseHost _host;
    /// <summary>
    /// Client signed in as a new random user. The anonymous client from host.Client() gets 401 on
    /// these admin routes, as the source-site test shows.
    /// </summary>
    private readonly HttpClient _admin;

    public CatalogueTests(SportAnalyseHost host)
    {
        _host = host;
        _admin = host.Client(Guid.NewGuid());
    }

    /// <summary>
    /// Takes the title of each entry in the page's "items" array in server order, so the assertions
    /// check ordering as well as content.
    /// </summary>
    private static string[] Titles(JToken page)
    {
        return page["items"].Select(x => (string)x["title"]).ToArray();
    }

    /// <summary>
    /// Writes a normal-status sport straight into the database, in the given channel or a new one.
    /// The companies endpoints take their channel from this sport.
    /// </summary>
    private async Task<Sports> NewSport(Guid? channelId = null)
    {
        var sport = Row.New<Sports>(x => { x.ChannelId = channelId ?? Guid.NewGuid(); x.Status = CommonStatus.Normal; x.Title = "足球"; });
        await _host.Add(sport);
        return sport;
    }

    [Fact]
    public async Task Companies_admin_crud_through_http()
    {
        var sport = await NewSport();
        // Scoping the page to the sport's channel keeps rows from other tests out of the list.
        string page = $"/api/app/companies-admin/page?ChannelId={sport.ChannelId}&PageIndex=1&PageSize=10";
        // Only sportId is sent, with no channel, yet the company shows on the channel page below.
        // So the server fills the channel in from the sport.
        var bet = await _admin.Ok("POST", "/api/app/companies-admin", new { sportId = sport.Id, type = 1, title = "Bet365", status = 1, sort = 3 });
        await _admin.Ok("POST", "/api/app/companies-admin", new { sportId = sport.Id, type = 2, title = "Macau", status = 1, sort = 7 });
        // The sort-7 row lists before the sort-3 row.
        Assert.Equal(new[] { "Macau", "Bet365" }, Titles(await _admin.Ok("GET", page)));

        string url = $"/api/app/companies-admin/{bet["id"]}";
        // The update body carries no sportId, and the next check shows the stored sport is kept.
        var updated = await _admin.Ok("PUT", url, new { type = 3, title = "Bet365 Asia", status = 0, sort = 9, isCollect = true });
        Assert.Equal(sport.Id, (Guid)updated["sportId"]);
        // The isCollect value set by the update is read back through the select action.
        Assert.True((bool)(await _admin.Ok("POST", url + "/select"))["isCollect"]);
        // Updating an id that has no row answers 404 instead of creating one.
        Assert.Equal(404, (await _admin.Send("PUT", $"/api/app/companies-admin/{Guid.NewGuid()}", new { title = "x" })).Status);

        await _admin.Ok("DELETE", url);
        // After the delete, select on the same id also answers 404.
        Assert.Equal(404, (await _admin.Send("POST", url + "/select")).Status);
        Assert.Equal(new[] { "Macau" }, Titles(await _admin.Ok("GET", page)));
    }

    [Fact]
    public async Task Companies_page_filters_always_by_channel_and_by_sport_type_status_keyword_when_given()
    {
        var football = await NewSport();
        // A second sport in the same channel lets the SportId filter be told apart from the
        // channel filter.
        var basketball = await NewSport(football.ChannelId);
        // Gives the channel-less row a title no other test uses, so the query without a channel
        // below matches only this row.
        string unique = Guid.NewGuid().ToString("N");
        await _host.Add(
            Row.New<Companies>(x => { x.ChannelId = football.ChannelId; x.SportId = football.Id; x.Type = 1; x.Status = CommonStatus.Normal; x.Title = "Alpha"; x.Sort = 1; }),
            Row.New<Companies>(x => { x.ChannelId = football.ChannelId; x.SportId = football.Id; x.Type = 2; x.Status = CommonStatus.Normal; x.Title = "Beta"; x.Sort = 2; }),
            Row.New<Companies>(x => { x.ChannelId = football.ChannelId; x.SportId = basketball.Id; x.Type = 1; x.Status = CommonStatus.Disabled; x.Title = "Gamma"; x.Sort = 3; }),
            Row.New<Companies>(x => { x.ChannelId = null; x.SportId = football.Id; x.Title = unique; }));

        string page = $"/api/app/companies-admin/page?ChannelId={football.ChannelId}&PageIndex=1&PageSize=10";
        // Seeded sorts 3, 2 and 1 give the order Gamma, Beta, Alpha, and the null-channel row
        // stays out.
        Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, Titles(await _admin.Ok("GET", page)));
        // Guid.Empty as SportId counts as no sport filter, so all three rows return.
        Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, Titles(await _admin.Ok("GET", page + $"&SportId={Guid.Empty}")));
        Assert.Equal(new[] { "Gamma" }, Titles(await _admin.Ok("GET", page + $"&SportId={basketball.Id}")));
        Assert.Equal(new[] { "Beta" }, Titles(await _admin.Ok("GET", page + "&Type=2")));
        // Status=0 keeps only the Disabled row.
        Assert.Equal(new[] { "Gamma" }, Titles(await _admin.Ok("GET", page + "&Status=0")));
        // Filters combine: Type=1 leaves Alpha and Gamma, and both contain "a".
        Assert.Equal(new[] { "Gamma", "Alpha" }, Titles(await _admin.Ok("GET", page + "&Keyword=a&Type=1")));
        // Page 2 of size 2 skips the first two of three rows. totalCount still counts all three,
        // and the only item is the third, Alpha.
        var second = await _admin.Ok("GET", page.Replace("PageIndex=1&PageSize=10", "PageIndex=2&PageSize=2"));
        Assert.Equal(3, (int)second["totalCount"]);
        Assert.Equal(new[] { "Alpha" }, Titles(second));
        // No channel given: only rows without a channel.
        Assert.Equal(new[] { unique }, Titles(await _admin.Ok("GET", $"/api/app/companies-admin/page?Keyword={unique}&PageIndex=1&PageSize=10")));
        // Creating a company for a sport id with no row answers 404.
        Assert.Equal(404, (await _admin.Send("POST", "/api/app/companies-admin", new { sportId = Guid.NewGuid(), title = "x" })).Status);
    }

    [Fact]
    public async Task Sections_admin_crud_shows_in_admin_and_member_pages_through_http()
    {
        var sport = await NewSport();
        var region = Row.New<Regions>(x => { x.SportId = sport.Id; x.Title = "英格兰"; });
        await _host.Add(region);
        // No sportId is sent. The response shows it copied from the region's sport.
        var epl = await _admin.Ok("POST", "/api/app/sections-admin", new { regionId = region.Id, title = "英超", status = 1, isHot = true, sort = 5 });
        // This second section has status 0, so the member page must hide it.
        await _admin.Ok("POST", "/api/app/sections-admin", new { regionId = region.Id, title = "英冠", status = 0, sort = 1 });
        Assert.Equal(sport.Id, (Guid)epl["sportId"]);

        // The admin page includes the disabled section and lists sort 5 before sort 1.
        var admin = await _admin.Ok("GET", $"/api/app/sections-admin/page?SportId={sport.Id}&PageIndex=1&PageSize=10");
        Assert.Equal(new[] { "英超", "英冠" }, Titles(admin));
        // The "region" field carries the region's title.
        Assert.Equal("英格兰", (string)admin["items"][0]["region"]);
        string member = $"/api/app/sections/page?SportId={sport.Id}&PageIndex=1&PageSize=10";
        // The member page lists only the enabled section.
        Assert.Equal(new[] { "英超" }, Titles(await _admin.Ok("GET", member)));

        string url = $"/api/app/sections-admin/{epl["id"]}";
        // The update sets level 3, which select then reads back.
        await _admin.Ok("PUT", url, new { regionId = region.Id, title = "英超联赛", status = 1, level = 3, sort = 5 });
        Assert.Equal(3, (int)(await _admin.Ok("POST", url + "/select"))["level"]);
        // Updating an id with no row answers 404.
        Assert.Equal(404, (await _admin.Send("PUT", $"/api/app/sections-admin/{Guid.NewGuid()}", new { regionId = region.Id })).Status);
        await _admin.Ok("DELETE", url);
        Assert.Equal(404, (await _admin.Send("POST", url + "/select")).Status);
        // After the only enabled section is deleted, the member page is empty.
        Assert.Empty(Titles(await _admin.Ok("GET", member)));
    }

    [Fact]
    public async Task Sections_pages_filter_by_hot_status_regions_keyword_and_need_the_region()
    {
        var sport = await NewSport();
        var england = Row.New<Regions>(x => { x.SportId = sport.Id; x.Title = "英格兰"; });
        var spain = Row.New<Regions>(x => { x.SportId = sport.Id; x.Title = "西班牙"; });
        // Two regions and four sections. The last section points at a region id with no row, and
        // one section is disabled.
        await _host.Add(england, spain,
            Row.New<Sections>(x => { x.SportId = sport.Id; x.RegionId = england.Id; x.Title = "英超"; x.IsHot = true; x.Status = EntityStatus.Yes; x.Sort = 3; }),
            Row.New<Sections>(x => { x.SportId = sport.Id; x.RegionId = spain.Id; x.Title = "西甲"; x.Status = EntityStatus.Yes; x.Sort = 2; }),
            Row.New<Sections>(x => { x.SportId = sport.Id; x.RegionId = england.Id; x.Title = "英冠"; x.Status = EntityStatus.No; x.Sort = 1; }),
            Row.New<Sections>(x => { x.SportId = sport.Id; x.RegionId = Guid.NewGuid(); x.Title = "无地区"; x.Status = EntityStatus.Yes; x.Sort = 0; }));

        string admin = $"/api/app/sections-admin/page?SportId={sport.Id}&PageIndex=1&PageSize=10";
        // The keyword is escaped because it is non-ASCII in a query string.
        string en = Uri.EscapeDataString("英");
        // The admin page leaves out the section whose region has no row but includes the disabled
        // one.
        Assert.Equal(new[] { "英超", "西甲", "英冠" }, Titles(await _admin.Ok("GET", admin)));
        Assert.Equal(new[] { "英超" }, Titles(await _admin.Ok("GET", admin + "&IsHot=true")));
        Assert.Equal(new[] { "英冠" }, Titles(await _admin.Ok("GET", admin + "&Status=0")));
        Assert.Equal(new[] { "英超", "英冠" }, Titles(await _admin.Ok("GET", admin + $"&Regions={england.Id}")));
        // Repeating Regions in the query matches sections in any of the listed regions.
        Assert.Equal(new[] { "英超", "西甲", "英冠" }, Titles(await _admin.Ok("GET", admin + $"&Regions={england.Id}&Regions={spain.Id}")));
        // On the admin page the keyword keeps both England sections, including the disabled one.
        Assert.Equal(new[] { "英超", "英冠" }, Titles(await _admin.Ok("GET", admin + $"&Keyword={en}")));

        string member = $"/api/app/sections/page?SportId={sport.Id}&PageIndex=1&PageSize=10";
        // The member page keeps the section with the missing region but drops the disabled one,
        // ordered by sort 3, 2, 0.
        Assert.Equal(new[] { "英超", "西甲", "无地区" }, Titles(await _admin.Ok("GET", member)));
        // IsHot=false is applied as a filter, not ignored: the hot section drops out.
        Assert.Equal(new[] { "西甲", "无地区" }, Titles(await _admin.Ok("GET", member + "&IsHot=false")));
        // The member keyword search also leaves out the disabled section.
        Assert.Equal(new[] { "英超" }, Titles(await _admin.Ok("GET", member + $"&Keyword={en}")));
    }

    [Fact]
    public async Task Sections_collect_then_uncollect_and_level_skip_unknown_ids()
    {
        var a = Row.New<Sections>();
        var b = Row.New<Sections>();
        var c = Row.New<Sections>();
        await _host.Add(a, b, c);
        Guid unknown = Guid.NewGuid();
        Guid[] ids = { a.Id, b.Id, c.Id };
        // Reloads the three rows without tracking, so each call sees the stored values. It then
        // reorders them to match ids, because the database returns rows in no fixed order.
        Func<Task<Sections[]>> read = async () => (await _host.Read(db => db.Sections.AsNoTracking().Where(x => ids.Contains(x.Id)).ToListAsync()))
            .OrderBy(x => Array.IndexOf(ids, x.Id)).ToArray();

        // The unknown id is skipped, and the call still reports result true.
        Assert.True((bool)(await _admin.Ok("PUT", "/api/app/sections-admin/is-collect", new { isCollect = new[] { a.Id, b.Id, unknown } }))["result"]);
        Assert.Equal(new[] { true, true, false }, (await read()).Select(x => x.IsCollect));
        // NoCollect runs after IsCollect: an id in both ends up not collected.
        await _admin.Ok("PUT", "/api/app/sections-admin/is-collect", new { isCollect = new[] { c.Id, b.Id }, noCollect = new[] { b.Id, unknown } });
        // a keeps IsCollect from the first call, because this call only touches the ids it lists.
        Assert.Equal(new[] { true, false, true }, (await read()).Select(x => x.IsCollect));

        // Only a and c get level 7. The unknown id is skipped.
        Assert.True((bool)(await _admin.Ok("PUT", "/api/app/sections-admin/level", new { sections = new[] { a.Id, c.Id, unknown }, level = 7 }))["result"]);
        // A null list of sections changes nothing: b stays at level 0 and a and c keep 7.
        Assert.True((bool)(await _admin.Ok("PUT", "/api/app/sections-admin/level", new { sections = (Guid[])null, level = 9 }))["result"]);
        Assert.Equal(new[] { 7, 0, 7 }, (await read()).Select(x => x.Level));
    }

    [Fact]
    public async Task Source_sites_admin_crud_with_json_config_through_http()
    {
        // A fresh channel id with no sport row, since source sites are posted by channel alone.
        Guid channelId = Guid.NewGuid();
        string page = $"/api/app/source-sites-admin/page?ChannelId={channelId}&PageIndex=1&PageSize=10";
        // The config object is stored and returned as compact JSON text, as checked below.
        var titan = await _admin.Ok("POST", "/api/app/source-sites-admin", new { channelId, title = "Titan", config = new { url = "http://a", n = 3 }, status = 1, sort = 2 });
        // An array is accepted as config too.
        await _admin.Ok("POST", "/api/app/source-sites-admin", new { channelId, title = "Okooo", config = new[] { 1, 2 }, status = 0, sort = 6 });
        // This site belongs to another channel and must not appear on the page.
        await _admin.Ok("POST", "/api/app/source-sites-admin", new { channelId = Guid.NewGuid(), title = "Other", status = 1 });
        Assert.Equal("{\"url\":\"http://a\",\"n\":3}", (string)titan["config"]);
        // Sort 6 lists before sort 2.
        Assert.Equal(new[] { "Okooo", "Titan" }, Titles(await _admin.Ok("GET", page)));
        Assert.Equal(new[] { "Titan" }, Titles(await _admin.Ok("GET", page + "&Status=1")));
        // The keyword "oo" matches only the one title that contains it.
        Assert.Equal(new[] { "Okooo" }, Titles(await _admin.Ok("GET", page + "&Keyword=oo")));

        string url = $"/api/app/source-sites-admin/{titan["id"]}";
        // The body has no channelId. Select shows the original channel kept and the config
        // replaced.
        await _admin.Ok("PUT", url, new { title = "Titan2", config = new { k = "v" }, status = 1, sort = 1 });
        var selected = await _admin.Ok("POST", url + "/select");
        Assert.Equal(("Titan2", "{\"k\":\"v\"}", channelId), ((string)selected["title"], (string)selected["config"], (Guid)selected["channelId"]));
        Assert.Equal(404, (await _admin.Send("PUT", $"/api/app/source-sites-admin/{Guid.NewGuid()}", new { title = "x" })).Status);
        await _admin.Ok("DELETE", url);
        Assert.Equal(404, (await _admin.Send("POST", url + "/select")).Status);
        Assert.Equal(new[] { "Okooo" }, Titles(await _admin.Ok("GET", page)));
        // An anonymous client gets 401 on the admin create route.
        Assert.Equal(401, (await _host.Client().Send("POST", "/api/app/source-sites-admin", new { channelId, title = "Anonymous", status = 1 })).Status);
    }

    [Fact]
    public async Task Section_season_rounds_admin_crud_through_http()
    {
        Guid seasonId = Guid.NewGuid();
        // Round pages are scoped by SeasonId, so the round posted under another season stays out.
        string page = $"/api/app/section-season-rounds-admin/page?SeasonId={seasonId}&PageIndex=1&PageSize=10";
        var first = await _admin.Ok("POST", "/api/app/section-season-rounds-admin", new { seasonId, title = "第1轮", sort = 1 });
        await _admin.Ok("POST", "/api/app/section-season-rounds-admin", new { seasonId, title = "第2轮", sort = 2 });
        await _admin.Ok("POST", "/api/app/section-season-rounds-admin", new { seasonId = Guid.NewGuid(), title = "别的赛季", sort = 3 });
        // Sort 2 lists before sort 1.
        Assert.Equal(new[] { "第2轮", "第1轮" }, Titles(await _admin.Ok("GET", page)));

        string url = $"/api/app/section-season-rounds-admin/{first["id"]}";
        Guid subSectionId = Guid.NewGuid();
        // The update moves the first round from sort 1 to sort 5, so it lists ahead of the sort-2
        // round afterwards.
        await _admin.Ok("PUT", url, new { subSectionId, title = "第一轮", sort = 5 });
        var selected = await _admin.Ok("POST", url + "/select");
        // subSectionId is set while seasonId, not sent in the body, is kept.
        Assert.Equal((subSectionId, seasonId), ((Guid)selected["subSectionId"], (Guid)selected["seasonId"]));
        Assert.Equal(new[] { "第一轮", "第2轮" }, Titles(await _admin.Ok("GET", page)));
        // Updating an id with no row answers 404.
        Assert.Equal(404, (await _admin.Send("PUT", $"/api/app/section-season-rounds-admin/{Guid.NewGuid()}", new { title = "x" })).Status);
        await _admin.Ok("DELETE", url);
        Assert.Equal(404, (await _admin.Send("POST", url + "/select")).Status);
        // Only the other round of this season remains after the delete.
        Assert.Equal(new[] { "第2轮" }, Titles(await _admin.Ok("GET", page)));
    }
}
