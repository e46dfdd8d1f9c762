/*
 * Exercises the match endpoints over HTTP: follows, match events, summary data, the admin list
 * with its filters, admin detail and updates, member match pages, paid-analysis gating and the
 * public page. Seed builds one section with optional play-type configs, two teams, and matches
 * whose ids share a random prefix. That keeps this test's rows apart from the shared database and
 * makes their ids sort in the order the actions were given. Lists that hold other tests' rows are
 * narrowed by section code or id, or by keeping only this test's ids. Day turns local times into
 * the MatchDay unit the time filters compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.SportAnalyse.VipCard;
using Xunit;

namespace QuaviNia.XTime.SportAnalyse.Tests;

/// <summary>
/// Matches, follows, match events and summaries through HTTP.
/// </summary>
[Collection(HostCollection.Name)]
public class MatchesTests
{
    /// <summary>
    /// Fixed id used for every Seed(true, ...) call. Matches in this section skip the paid analysis
    /// part.
    /// </summary>
    private static readonly Guid FreeSection = Guid.Parse("11111111-1111-1111-1111-111111111131");

    /// <summary>
    /// Section config JSON with three time settings. The paid-detail test expects three dateTimes
    /// built from it in sectionDealTimeList.
    /// </summary>
    private const string Config = "{\"DealTime\":{\"Type\":1,\"Value\":\"30\"},\"StartTime\":{\"Type\":1,\"Value\":\"60\"},\"EndTime\":{\"Type\":2,\"Value\":\"10:00:00\"}}";

    private readonly SportAnalyseHost _host;

    public MatchesTests(SportAnalyseHost host)
    {
        _host = host;
    }

    /// <summary>
    /// MatchDay of a local time: 100-ns ticks since 1970-01-01.
    /// </summary>
    private static long Day(DateTime local)
    {
        // The local wall-clock ticks are used as they are, with no time-zone shift. For example,
        // local 1970-01-02 00:00 gives 864,000,000,000, which is 86,400 s × 10,000,000.
        return local.Ticks - DateTime.UnixEpoch.Ticks;
    }

    private static List<Guid> Ids(JToken page)
    {
        // Ids of the page items, in server order.
        return page["items"].Select(x => (Guid)x["id"]).ToList();
    }

    /// <summary>
    /// A section (or the free one) with configs of the given play types, two teams, and one match per action, the
    /// matches' ids ascending in the order given.
    /// </summary>
    private async Task<(Sections Section, Matches[] Matches)> Seed(bool free, PlayType[] configs, params Action<Matches>[] sets)
    {
        // Eight hex characters of a new Guid form the first group of every match id and tag the
        // titles, codes and team names of this seed.
        string key = Guid.NewGuid().ToString("N").Substring(0, 8);
        Sections section = new Sections(free ? FreeSection : Guid.NewGuid()) { Title = "联赛" + key, Code = "L" + key, No = 1 };
        // Home and away names start with fixed prefixes that the team-name filters and the
        // StartsWith checks rely on.
        Teams home = Row.New<Teams>(t => t.Name = "主" + key);
        Teams away = Row.New<Teams>(t => t.Name = "客" + key);
        Matches[] matches = sets.Select((set, i) => Row.New<Matches>(m =>
        {
            // The Id is set by reflection to the key followed by zeros and the index. Because i is
            // a single digit, ids ascend with the action order, and the Guid parses only for up to
            // ten actions (i from 0 to 9).
            typeof(Matches).GetProperty("Id").SetValue(m, Guid.Parse($"{key}-0000-0000-0000-00000000000{i}"));
            m.SectionId = section.Id;
            m.HomeTeamId = home.Id;
            m.VisitingTeamId = away.Id;
            // Code holds the match's position. The admin filter test compares results by code.
            m.Code = i;
            // A FinalTime three days ahead keeps the match unfinished unless the action overrides
            // it, which it can because set runs after these defaults.
            m.FinalTime = DateTime.Now.AddDays(3);
            set(m);
        })).ToArray();
        await _host.Seed(async db =>
        {
            // The free section is inserted only when it is missing. Every Seed(true) call shares
            // its fixed id, and a second insert would clash with the row already stored.
            if (!free || !await db.Set<Sections>().AnyAsync(s => s.Id == FreeSection))
            {
                db.Add(section);
            }

            db.AddRange(home, away);
            db.AddRange(matches);
            // One SectionConfigs row per given play type. These types come back as sectionConfigs
            // on the list items.
            db.AddRange(configs.Select(t => new SectionConfigs(Guid.NewGuid()) { SectionId = section.Id, Type = t, Config = Config }));
        });
        return (section, matches);
    }

    [Fact]
    public async Task Follow_unfollow_and_the_followed_history_and_recent_pages()
    {
        DateTime day = DateTime.Today.AddDays(2);
        // m0 is upcoming at noon, m1 has MatchState -1, and m2's FinalTime has already passed.
        var (section, m) = await Seed(false, new[] { PlayType.PlayType1, PlayType.PlayType2 },
            x => x.MatchDay = Day(day.AddHours(12)),
            x => { x.MatchDay = Day(day.AddHours(20)); x.MatchState = -1; },
            x => { x.MatchDay = Day(day.AddHours(10)); x.FinalTime = DateTime.Now.AddHours(-2); });
        var client = _host.Client(Guid.NewGuid());
        // MaxResultCount 500 lets every match of this new user fit on one page.
        string Page(MatchListType type, string more = "") => $"/api/app/collect-matches/page?Type={(int)type}&MaxResultCount=500&CurPage=1{more}";
        // Only m0 and m1 are followed; m2 stays unfollowed.
        foreach (Matches match in m.Take(2))
        {
            Assert.True((bool)(await client.Ok("POST", "/api/app/collect-matches", new { matchId = match.Id }))["result"]);
        }

        var followed = await client.Ok("GET", Page(MatchListType.Collect));
        // Sorted by id because the order of the followed list is not what is being checked.
        Assert.Equal(new[] { m[0].Id, m[1].Id }, Ids(followed).OrderBy(x => x));
        Assert.All(followed["items"], x =>
        {
            Assert.True((bool)x["isCollected"]);
            // Types 1 and 2 come from the two play-type configs seeded for the section.
            Assert.Equal(new[] { 1, 2 }, x["sectionConfigs"].Values<int>().OrderBy(t => t));
            Assert.Equal(section.Title, (string)x["section"]["name"]);
        });

        // History: finished (FinalTime reached) or state -1; recent: neither. The day comes from the issue number too.
        var history = Ids(await client.Ok("GET", Page(MatchListType.History, "&IssueTennatDay=" + day.ToString("yyyy-MM-dd"))));
        Assert.Contains(m[1].Id, history);
        // m2 shows in the history although it was never followed, so history is not limited to
        // followed matches.
        Assert.Contains(m[2].Id, history);
        Assert.DoesNotContain(m[0].Id, history);
        // IssueTennatId is the date as yyyyMMdd plus the suffix "001", and only the upcoming m0 is
        // listed, still marked as followed.
        var recent = await client.Ok("GET", Page(MatchListType.Recent, "&IssueTennatId=" + day.ToString("yyyyMMdd") + "001"));
        Assert.True((bool)recent["items"].Single(x => (Guid)x["id"] == m[0].Id)["isCollected"]);
        Assert.DoesNotContain(m[1].Id, Ids(recent));
        Assert.DoesNotContain(m[2].Id, Ids(recent));

        // Ranges of days that do not overlap list nothing.
        var none = await client.Ok("GET", Page(MatchListType.Collect, "&IssueTennatDay=" + day.ToString("yyyyMMdd") + "&IssueTennatDay2=" + day.AddDays(1).ToString("yyyyMMdd")));
        Assert.Equal(0, (int)none["totalCount"]);

        Assert.True((bool)(await client.Ok("DELETE", $"/api/app/collect-matches?matchId={m[0].Id}"))["result"]);
        // A second unfollow of the same match answers 403, with a message naming matchId.
        var (status, body) = await client.Send("DELETE", $"/api/app/collect-matches?matchId={m[0].Id}");
        Assert.Equal(403, status);
        Assert.Contains("matchId", (string)body["error"]["message"]);
        // Only m1 remains followed.
        Assert.Equal(new[] { m[1].Id }, Ids(await client.Ok("GET", Page(MatchListType.Collect))));
    }

    [Fact]
    public async Task Match_events_keep_one_row_per_type_and_list_every_type()
    {
        // A random match id with no match row. Events are stored against it anyway.
        Guid matchId = Guid.NewGuid();
        var client = _host.Client(Guid.NewGuid());
        await client.Ok("PUT", $"/api/app/match-events-admin?matchId={matchId}", new { type = 1, data = "[[12,\"goal\"]]" });
        await client.Ok("PUT", $"/api/app/match-events-admin?matchId={matchId}", new { type = 2, data = "[[30,\"card\"]]" });
        // Same match and type as the first call, so this replaces the type-1 row instead of adding
        // one.
        await client.Ok("PUT", $"/api/app/match-events-admin?matchId={matchId}", new { type = 1, data = "[[12,\"goal\"],[70,\"goal\"]]" });

        // The stored data strings come back parsed as JSON arrays.
        var events = await client.Ok("POST", $"/api/app/match-events-public/select?matchId={matchId}");
        Assert.Equal(new[] { 1, 2 }, events.Select(e => (int)e["type"]).OrderBy(t => t));
        Assert.Equal(70, (int)events.Single(e => (int)e["type"] == 1)["data"][1][0]);
        Assert.Equal("card", (string)events.Single(e => (int)e["type"] == 2)["data"][0][1]);
        // Counted in the database: two rows, one per type, not three.
        Assert.Equal(2, await _host.Read(db => db.Set<MatchEvents>().CountAsync(e => e.MatchId == matchId)));

        // Guid.Empty as matchId answers 403 on both the admin write and the public select.
        Assert.Equal(403, (await client.Send("PUT", $"/api/app/match-events-admin?matchId={Guid.Empty}", new { type = 1, data = "[]" })).Status);
        Assert.Equal(403, (await client.Send("POST", $"/api/app/match-events-public/select?matchId={Guid.Empty}")).Status);
    }

    [Fact]
    public async Task Summary_page_lists_each_match_once_newest_first_with_its_caijing_result()
    {
        // m0 has HomeTeamScore 2, m1 has Status 3, and no configs are seeded.
        var (section, m) = await Seed(false, new PlayType[0], x => x.HomeTeamScore = 2, x => x.Status = 3);
        // m0 gets a CaiJingData row and a PlayType1 row, and m1 gets one PlayType2 row. The page
        // must still list each match only once.
        await _host.Add(
            Row.New<MatchSummaryDataMulty>(x => { x.MatchId = m[0].Id; x.Type = PlayType.CaiJingData; x.Result = "CJ0"; }),
            Row.New<MatchSummaryDataMulty>(x => { x.MatchId = m[0].Id; x.Type = PlayType.PlayType1; x.Result = "P1"; }),
            Row.New<MatchSummaryDataMulty>(x => { x.MatchId = m[1].Id; x.Type = PlayType.PlayType2; x.Result = "P2"; }));

        // A huge page size takes in every row of the shared database. The next line keeps only
        // this test's matches.
        var page = await _host.Client().Ok("GET", "/api/app/match-summary-data-multy/page?PageIndex=1&PageSize=100000");
        var mine = page["items"].Where(x => m.Any(s => s.Id == (Guid)x["id"])).ToList();
        Assert.Equal(new[] { m[1].Id, m[0].Id }, mine.Select(x => (Guid)x["id"]));
        // result is the CaiJingData row's Result. m1 has no such row, so it is null, and m0's "P1"
        // is not used.
        Assert.Equal(new[] { null, "CJ0" }, mine.Select(x => (string)x["result"]));
        // mine[0] is m1, as the order check above fixes.
        Assert.Equal(section.Title, (string)mine[0]["currentSectionName"]);
        Assert.Equal(m[0].HomeTeamId, (Guid)mine[1]["homeTeamId"]);
        Assert.Equal(2, (int)mine[1]["homeTeamGoalCount"]);
        Assert.Equal(3, (int)mine[0]["matchStatus"]);
        // No id repeats anywhere on the full page.
        Assert.Equal(page["items"].Count(), page["items"].Select(x => (Guid)x["id"]).Distinct().Count());

        // A page past the end is empty.
        var past = await _host.Client().Ok("GET", "/api/app/match-summary-data-multy/page?PageIndex=1000000&PageSize=1000");
        // A page past the end still returns an empty items array, not null.
        Assert.Equal(JTokenType.Array, past["items"].Type);
        Assert.Empty(past["items"]);
    }

    /// <summary>
    /// Each case adds a filter to a page scoped to this seed's section and lists the expected
    /// codes, comma-joined, with an empty string meaning no match. ImmediatelyStatus=N keeps the
    /// row whose Status is N. Filters combine, so MatchNumber=2 with FinalWinner=1 matches none:
    /// code 2 has WinningTeam 3. MatchStatus=3 without a play type matches none of the three rows.
    /// </summary>
    [Theory]
    [InlineData("", "0,1,2")]
    [InlineData("&OuterCode=1", "1")]
    [InlineData("&ImmediatelyStatus=1", "0")]
    [InlineData("&ImmediatelyStatus=2", "1")]
    [InlineData("&ImmediatelyStatus=3", "2")]
    [InlineData("&HomeTeamName=主&GuestTeamName=客", "0,1,2")]
    [InlineData("&HomeTeamName=无此队", "")]
    [InlineData("&PlayType=1&MatchNumber=1", "1")]
    [InlineData("&PlayType=1&MatchStatus=1", "0")]
    [InlineData("&PlayType=1&HomeAndGuest=1", "0")]
    [InlineData("&PlayType=1&HomeAndGuest=3", "2")]
    [InlineData("&PlayType=2&CornerMatchStatus=2", "1")]
    [InlineData("&PlayType=3&RedAndBlack=1", "0")]
    [InlineData("&PlayType=3&WhoGetsFirstRed=2", "2")]
    [InlineData("&PlayType=6&WhoGetsFirstPenalty=2", "1")]
    [InlineData("&PlayType=9&FinalWinner=3", "2")]
    [InlineData("&PlayType=1&PlayType=9&MatchNumber=2&FinalWinner=1", "")]
    [InlineData("&MatchNumber=0", "0")]
    [InlineData("&MatchStatus=3", "")]
    [InlineData("&MatchDay={day}", "0")]
    public async Task Admin_page_filters(string filter, string codes)
    {
        DateTime start = DateTime.Today.AddDays(5).AddHours(12);
        // Code 0 has Status 1, a 2-1 score, one home red card, WinningTeam 1, and starts at start.
        // Code 1 has Status 2, WinningTeam 2, and starts a day later. Code 2 has Status 3, a 0-0
        // score, WinningTeam 3, and starts a day earlier.
        var (section, _) = await Seed(false, new PlayType[0],
            x => { x.Status = 1; x.HomeTeamScore = 2; x.VisitingTeamScore = 1; x.HomeTeamRedCard = 1; x.VisitingTeamRedCard = 0; x.WinningTeam = 1; x.StartDate = new DateTimeOffset(start).ToUnixTimeSeconds(); },
            x => { x.Status = 2; x.HomeTeamRedCard = 0; x.VisitingTeamRedCard = 0; x.WinningTeam = 2; x.StartDate = new DateTimeOffset(start.AddDays(1)).ToUnixTimeSeconds(); },
            x => { x.Status = 3; x.HomeTeamScore = 0; x.VisitingTeamScore = 0; x.WinningTeam = 3; x.StartDate = new DateTimeOffset(start.AddDays(-1)).ToUnixTimeSeconds(); });
        // The {day} placeholder becomes start's date, so MatchDay picks code 0, whose StartDate
        // falls on that day.
        var page = await _host.Client(Guid.NewGuid()).Ok("GET", $"/api/app/matches-admin/page?PageIndex=1&PageSize=10&LeagueCode={section.Code}{filter.Replace("{day}", start.ToString("yyyy-MM-dd"))}");
        // Codes are sorted so server order does not matter.
        Assert.Equal(codes, string.Join(",", page["items"].Select(x => (int)x["code"]).OrderBy(c => c)));
        // Page size 10 holds all three rows, so totalCount equals the item count.
        Assert.Equal(page["items"].Count(), (int)page["totalCount"]);
    }

    [Fact]
    public async Task Admin_detail_and_the_three_updates()
    {
        // One match with MoreInfo statistics, a duration, a start date, a result and a play-no
        // list, read and updated below.
        var (section, m) = await Seed(false, new PlayType[0], x =>
        {
            x.MoreInfo = "{\"shots\":[5,3]}";
            x.Duration = 600;
            x.StartDate = 1700000000;
            x.Result = "[[1,0],[2,1]]";
            x.PlayNo = "[[\"a\",1],[\"b\",2]]";
        });
        Guid id = m[0].Id;
        // Six summary rows of different play types, each with a LastHit value.
        await _host.Add(new[] { PlayType.PlayType1, PlayType.WhoGetsMostCorners, PlayType.RedAndBlack, PlayType.WhoGetsFirstTrushAfter20Minutes, PlayType.WhoGetsFirstTrushAfter70Minutes, PlayType.IsPenaltyIn }
            .Select(t => (object)new MatchSummaryDatas { MatchId = id, Type = t, LastHit = "H" + (int)t }).ToArray());
        var client = _host.Client(Guid.NewGuid());

        var detail = await client.Ok("POST", $"/api/app/matches-admin/{id}/select");
        // dataStatistics is MoreInfo parsed as JSON.
        Assert.Equal(5, (int)detail["dataStatistics"]["shots"][0]);
        Assert.True((bool)detail["ifStatistics"]);
        Assert.Equal(section.Title, (string)detail["section"]);
        // The PlayType1 row is left out of summaryData, and the other five types remain.
        Assert.Equal(new[] { 6, 7, 8, 9, 10 }, detail["summaryData"].Select(x => (int)x["type"]).OrderBy(t => t));
        // firstKick reads 30 before any kickOff is set. After the update sets kickOff 12, it reads
        // 12.
        Assert.All(detail["summaryData"], x => Assert.Equal(30, (int)x["firstKick"]));

        // The body also sends code and startDate, which the check further down shows are not
        // applied.
        await client.Ok("PUT", $"/api/app/matches-admin/{id}/by-matches-update-request-dto", new
        {
            venueId = "V9", homeTeamScore = 3, visitingTeamScore = 2, homeTeamHalfScore = 1, visitingTeamHalfScore = 0, homeTeamOvertimeScore = 4,
            visitingTeamOvertimeScore = 5, homeTeamRedCard = 1, visitingTeamRedCard = 2, homeTeamYellowCard = 3, visitingTeamYellowCard = 4,
            homeTeamRank = "1", visitingTeamRank = "9", isWalking = true, initialIndex = "0.5", kickOff = 12, homeTeamCornerKick = 7,
            guestTeamCornerKick = 8, penalty = 1, winningTeam = 3, duration = 240, sizesBalls = "2.5", status = 3, roundId = id,
            moreInfo = new { possession = new[] { 60, 40 } }, code = 999, startDate = 1
        });
        detail = await client.Ok("POST", $"/api/app/matches-admin/{id}/select");
        // vs holds the venueId V9, and isWalking reads back as the text "True".
        Assert.Equal("V9|3|2|1|0|4|5|1|2|3|4|1|9|True|0.5|12|7|8|1|3|240|2.5|3", string.Join("|", new[]
        {
            "vs", "homeTeamScore", "visitingTeamScore", "homeTeamHalfScore", "visitingTeamHalfScore", "homeTeamOvertimeScore", "visitingTeamOvertimeScore",
            "homeTeamRedCard", "visitingTeamRedCard", "homeTeamYellowCard", "visitingTeamYellowCard", "homeTeamRank", "visitingTeamRank", "isWalking",
            "initialIndex", "kickOff", "homeTeamCornerKick", "guestTeamCornerKick", "penalty", "winningTeam", "duration", "sizesBalls", "status"
        }.Select(k => (string)detail[k])));
        // roundId accepts any Guid, here the match's own id.
        Assert.Equal(id, (Guid)detail["roundId"]);
        // The moreInfo object replaces the statistics, so dataStatistics now holds possession.
        Assert.Equal(60, (int)detail["dataStatistics"]["possession"][0]);
        Assert.False((bool)detail["ifStatistics"]);
        Assert.All(detail["summaryData"], x => Assert.Equal(12, (int)x["firstKick"]));
        // code stays 0 and startDate stays 1700000000, although the body sent 999 and 1.
        Assert.Equal((0, 1700000000L), ((int)detail["code"], (long)detail["startDate"]));

        // Result and play-no: merged on the first element when IsAdditional (input first), else replaced.
        async Task<string> Put(string action, object body, Func<Matches, string> read)
        {
            // Sends the update and then reads the stored column back from the database, not from
            // the response.
            await client.Ok("PUT", $"/api/app/matches-admin/{id}/{action}", body);
            return await _host.Read(async db => read(await db.Set<Matches>().SingleAsync(x => x.Id == id)));
        }

        // The stored value is [[1,0],[2,1]] and the input keys are 2 and 5. The stored [2,1]
        // shares key 2, so it is dropped, while [1,0] is kept after the input entries.
        Assert.Equal("[[2,3],[5,5],[1,0]]", await Put("result", new { isAdditional = true, result = new[] { new[] { 2, 3 }, new[] { 5, 5 } } }, x => x.Result));
        // Without isAdditional, the whole stored list is replaced.
        Assert.Equal("[[9,9]]", await Put("result", new { isAdditional = false, result = new[] { new[] { 9, 9 } } }, x => x.Result));
        // The stored ["b",2] gives way to the input ["b",7], and ["a",1] is kept at the end.
        // Entries of mixed types are stored as given.
        Assert.Equal("[[\"b\",7],[3,\"x\"],[\"a\",1]]", await Put("by-matche-play-no-update-request-dto", new { isAdditional = true, playNo = new[] { new object[] { "b", 7 }, new object[] { 3, "x" } } }, x => x.PlayNo));
        Assert.Equal("[[\"z\",1]]", await Put("by-matche-play-no-update-request-dto", new { isAdditional = false, playNo = new[] { new object[] { "z", 1 } } }, x => x.PlayNo));

        foreach (string action in new[] { "by-matches-update-request-dto", "result", "by-matche-play-no-update-request-dto" })
        {
            // Guid.Empty answers 403 on all three updates, and an id with no row answers 404.
            Assert.Equal(403, (await client.Send("PUT", $"/api/app/matches-admin/{Guid.Empty}/{action}", new { })).Status);
            Assert.Equal(404, (await client.Send("PUT", $"/api/app/matches-admin/{Guid.NewGuid()}/{action}", new { })).Status);
        }
        // Select on an id with no row also answers 404.
        Assert.Equal(404, (await client.Send("POST", $"/api/app/matches-admin/{Guid.NewGuid()}/select")).Status);
    }

    [Fact]
    public async Task Match_pages_by_list_type_with_time_bounds_follows_and_config_types()
    {
        // Midnight two days ahead.
        DateTime oneDay = DateTime.Today.AddDays(2);
        // Adding 21 hours before taking the date makes twoDay equal oneDay only when the test runs
        // before 03:00. Run at 01:00, the sum falls at 22:00 two days ahead, so it equals oneDay.
        // Run at 10:00, it falls at 07:00 three days ahead, so it is oneDay plus one.
        DateTime twoDay = DateTime.Now.AddDays(2).AddHours(21).Date;
        // m0 is at noon on oneDay, m1 at 05:00 on twoDay, and m2 yesterday with status Over.
        var (section, m) = await Seed(false, new[] { PlayType.PlayType3 },
            x => x.MatchDay = Day(oneDay.AddHours(12)),
            x => x.MatchDay = Day(twoDay.AddHours(5)),
            x => { x.MatchDay = Day(DateTime.Today.AddDays(-1)); x.Status = (int)MatcheStatus.Over; });
        var client = _host.Client(Guid.NewGuid());
        // Only m2 is followed.
        await client.Ok("POST", "/api/app/collect-matches", new { matchId = m[2].Id });
        async Task<JToken> Page(MatchListType type, string more = "") =>
            await client.Ok("GET", $"/api/app/matches/page?PageIndex=1&PageSize=100000&ListType={(int)type}{more}");
        // Keeps only this test's ids, in server order.
        List<Guid> Mine(JToken page) => Ids(page).Where(x => m.Any(s => s.Id == x)).ToList();

        var all = await Page(MatchListType.All);
        Assert.Equal(new[] { m[1].Id, m[0].Id, m[2].Id }, Mine(all));
        var item = all["items"].Single(x => (Guid)x["id"] == m[2].Id);
        Assert.True((bool)item["isCollected"]);
        // Type 3 comes from the PlayType3 config of the section.
        Assert.Equal(new[] { 3 }, item["sectionConfigs"].Values<int>());
        Assert.Equal(section.Title, (string)item["section"]["name"]);
        Assert.Equal(m[2].HomeTeamId, (Guid)item["homeTeam"]["id"]);
        Assert.StartsWith("客", (string)item["visitTeam"]["name"]);
        Assert.False((bool)all["items"].Single(x => (Guid)x["id"] == m[0].Id)["isCollected"]);

        // The SectionId filter alone narrows the page to exactly these three matches, so no Mine
        // filter is needed.
        Assert.Equal(new[] { m[1].Id, m[0].Id, m[2].Id }, Ids(await Page(MatchListType.LeftRightPermission, $"&DimensionType=1&SectionId={section.Id}")));
        // History lists all three, upcoming matches included.
        Assert.Equal(new[] { m[1].Id, m[0].Id, m[2].Id }, Mine(await Page(MatchListType.History)));
        // Both expected orders follow MatchDay ascending. On the same day, m1 at 05:00 precedes m0
        // at noon; otherwise m0 precedes m1, which falls a day later and drops out of OneDay.
        Assert.Equal(twoDay == oneDay ? new[] { m[1].Id, m[0].Id } : new[] { m[0].Id }, Mine(await Page(MatchListType.OneDay)));
        Assert.Equal(twoDay == oneDay ? new[] { m[1].Id, m[0].Id } : new[] { m[0].Id, m[1].Id }, Mine(await Page(MatchListType.TwoDay)));

        // BeginTime and EndTime bound MatchDay in its own unit (local ticks since 1970).
        Assert.Equal(new[] { m[0].Id }, Mine(await Page(MatchListType.All, $"&BeginTime={oneDay:yyyy-MM-dd}T06:00:00&EndTime={oneDay:yyyy-MM-dd}T23:00:00")));
        // An EndTime of today at 00:00 leaves only m2, dated yesterday.
        Assert.Equal(new[] { m[2].Id }, Mine(await Page(MatchListType.All, $"&EndTime={DateTime.Today:yyyy-MM-dd}T00:00:00")));
        // ContainFinished=false leaves the finished match out.
        Assert.Equal(new[] { m[1].Id, m[0].Id }, Mine(await Page(MatchListType.All, "&ContainFinished=false")));
    }

    [Theory]
    [InlineData("select")]
    [InlineData("select-multy-datas")]
    public async Task Match_detail_shows_the_paid_analysis_only_to_a_card_or_match_buyer_until_the_match_is_over(string action)
    {
        // m0 has Status 1 and m1 Status 3. Anyone may see m1's data values, though its confidence
        // stays hidden.
        var (section, m) = await Seed(false, new[] { PlayType.PlayType1, PlayType.PlayType2 }, x => x.Status = 1, x => x.Status = 3);
        // A match in the free section, whose section has a PlayType1 config.
        var (_, free) = await Seed(true, new[] { PlayType.PlayType1 }, x => x.Status = 1);
        // cardHolder holds a valid card and buyer bought m0 under that same card. lapsed holds the
        // card past its end date, and later a stranger is added.
        Guid groupId = Guid.NewGuid(), cardId = Guid.NewGuid(), cardHolder = Guid.NewGuid(), buyer = Guid.NewGuid(), lapsed = Guid.NewGuid();
        // The card's rights list only play type 1.
        var rows = new List<object>
        {
            Row.New<VipCardGroups>(x => { typeof(VipCardGroups).GetProperty("Id").SetValue(x, groupId); x.Code = "MONTH"; }),
            new VipCards(cardId) { GroupId = groupId, RightsConfig = "{\"PlayTypes\":[1]}" },
            new UserVipCards(Guid.NewGuid()) { UserId = cardHolder, VipCardId = cardId, EndDate = DateTime.Now.AddDays(1) },
            new UserVipCards(Guid.NewGuid()) { UserId = lapsed, VipCardId = cardId, EndDate = DateTime.Now.AddDays(-1) },
            new UserVipMatches { UserId = buyer, CardId = cardId, MatchId = m[0].Id }
        };
        // Every match, the free one included, gets rows for PlayType1 and PlayType2:
        // MatchSummaryDatas for select and MatchSummaryDataMulty for select-multy-datas.
        foreach (Matches match in m.Append(free[0]))
        {
            foreach (PlayType type in new[] { PlayType.PlayType1, PlayType.PlayType2 })
            {
                string data = "{\"D\":[[1,2,0.5,9,3]]}";
                rows.Add(action == "select"
                    ? new MatchSummaryDatas { MatchId = match.Id, SectionId = match.SectionId, Type = type, Data = data, ConfidenceIndex = 80, Result = "R" }
                    : Row.New<MatchSummaryDataMulty>(x => { x.MatchId = match.Id; x.SectionId = match.SectionId; x.Type = type; x.Data = data; x.ConfidenceIndex = 80; x.Result = "R"; }));
            }
        }

        await _host.Add(rows.ToArray());
        async Task<JToken> Datas(Guid user, Guid matchId) => (await _host.Client(user).Ok("POST", $"/api/app/matches/{matchId}/{action}"))["datas"];
        string Shown(JToken datas, PlayType type)
        {
            JToken d = datas.Single(x => (int)x["type"] == (int)type);
            // Formats confidenceIndex:d[0][2]:d[0][4], where the stored key "D" is read back as
            // "d". Full data reads 80:0.5:3, and masked data reads -1:0:-1.
            return $"{d["confidenceIndex"]}:{(decimal)d["data"]["d"][0][2]}:{(decimal)d["data"]["d"][0][4]}";
        }

        foreach (Guid user in new[] { cardHolder, buyer })
        {
            var datas = await Datas(user, m[0].Id);
            // Both users see PlayType1 in full. PlayType2 stays masked because the card's rights
            // list only type 1, and the buyer's purchase names that card.
            Assert.Equal("80:0.5:3", Shown(datas, PlayType.PlayType1));
            Assert.Equal("-1:0:-1", Shown(datas, PlayType.PlayType2));
        }

        foreach (Guid user in new[] { lapsed, Guid.NewGuid() })
        {
            // An expired card, or no card at all, masks the running match.
            Assert.Equal("-1:0:-1", Shown(await Datas(user, m[0].Id), PlayType.PlayType1));
            // For m1 the data values show, but confidenceIndex stays -1.
            Assert.Equal("-1:0.5:3", Shown(await Datas(user, m[1].Id), PlayType.PlayType2));
        }

        var detail = await _host.Client(cardHolder).Ok("POST", $"/api/app/matches/{m[0].Id}/{action}");
        // boughtCards lists the card the user holds.
        Assert.Equal(new[] { cardId }, detail["boughtCards"].Select(x => (Guid)x["id"]));
        Assert.Equal(section.Title, (string)detail["sectionName"]);
        // The three dateTimes come from the three settings in Config.
        Assert.Equal(3, detail["sectionDealTimeList"][0]["dateTimes"].Count());

        // A free-section match skips the paid part: no analysis filled, no cards.
        var freeDetail = await _host.Client(cardHolder).Ok("POST", $"/api/app/matches/{free[0].Id}/{action}");
        Assert.Equal(JTokenType.Null, freeDetail["boughtCards"].Type);
        // The free match keeps every data value null and boughtCards null, even for the card
        // holder.
        Assert.All(freeDetail["datas"], x => Assert.Equal(JTokenType.Null, x["data"].Type));

        // A match id with no row answers 404.
        var (status, _) = await _host.Client(cardHolder).Send("POST", $"/api/app/matches/{Guid.NewGuid()}/{action}");
        Assert.Equal(404, status);
    }

    [Fact]
    public async Task Public_page_maps_the_joined_teams_and_section()
    {
        // Two matches fifty years ahead, so they are the latest rows in the shared database and
        // head the page, with m1 an hour later.
        var (section, m) = await Seed(false, new PlayType[0], x => x.MatchDay = Day(DateTime.Today.AddYears(50)), x => x.MatchDay = Day(DateTime.Today.AddYears(50).AddHours(1)));
        // A third match a year later still, whose home team id has no team row.
        await _host.Add(Row.New<Matches>(x => { x.SectionId = section.Id; x.HomeTeamId = Guid.NewGuid(); x.VisitingTeamId = m[0].VisitingTeamId; x.MatchDay = Day(DateTime.Today.AddYears(51)); }));
        var client = _host.Client();

        var page = await client.Ok("GET", "/api/app/matches-public/page?SkipCount=0&MaxResultCount=2");
        // m1 lists before m0, and the third match is absent although it is the latest, so rows
        // without a joined team drop out of the page.
        Assert.Equal(new[] { m[1].Id, m[0].Id }, Ids(page));
        Assert.Equal(section.Title, (string)page["items"][0]["section"]);
        Assert.StartsWith("主", (string)page["items"][0]["homeTeam"]);
        Assert.StartsWith("客", (string)page["items"][0]["awayTeam"]);
        // matchDay comes back as the raw stored Day value.
        Assert.Equal(m[1].MatchDay, (long)page["items"][0]["matchDay"]);

        // Skipping as many rows as totalCount gives an empty items list while totalCount stays the
        // same.
        var past = await client.Ok("GET", $"/api/app/matches-public/page?SkipCount={(int)page["totalCount"]}&MaxResultCount=2");
        Assert.Empty(past["items"]);
        Assert.Equal((int)page["totalCount"], (int)past["totalCount"]);
    }
}
