/*
 * Checks section probability statistics. The admin endpoints save per-section counts of right
 * tries for three play types, one at a time or in a batch. The admin and public page endpoints
 * list them by a chosen play type's rate, ascending or descending. Stored rows are read back to
 * check the rates, and a batch with one malformed item must leave them unchanged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Sport;
using Xunit;

namespace QuaviNia.XTime.SportAnalyse.Tests;

[Collection(HostCollection.Name)]
public class ProbabilityStatisticsTests
{
    /// <summary>
    /// The public service uses the same path without the -admin suffix.
    /// </summary>
    private const string Admin = "/api/app/section-probability-statistics-admin";

    private readonly SportAnalyseHost _host;

    public ProbabilityStatisticsTests(SportAnalyseHost host)
    {
        _host = host;
    }

    /// <summary>
    /// totalCount is the sum of the three play types' tries.
    /// </summary>
    private static object Counts(Guid sectionId, int p1Right, int p1, int p2Right, int p2, int p3Right, int p3)
    {
        return new { sectionId, totalCount = p1 + p2 + p3, playType1RightCount = p1Right, playType1Count = p1, playType2RightCount = p2Right, playType2Count = p2, playType3RightCount = p3Right, playType3Count = p3 };
    }

    [Fact]
    public async Task Statistics_are_recorded_and_paged_by_rate_on_admin_and_public_pages_through_http()
    {
        // Status Yes lists a section and No keeps it off the pages.
        Sections Section(int day, EntityStatus status) => Row.New<Sections>(x => { x.Status = status; x.SectionType = BallGameType.SoccerGScore; x.EventName = "E" + day; x.SectionDatetime = new DateTime(2026, 3, day); });
        Sections a = Section(1, EntityStatus.Yes), b = Section(2, EntityStatus.Yes), c = Section(3, EntityStatus.Yes), off = Section(4, EntityStatus.No);
        await _host.Add(a, b, c, off);
        // The database is shared with other tests, so pages are reduced to these ids.
        Guid[] mine = { a.Id, b.Id, c.Id, off.Id };
        var client = _host.Client(Guid.NewGuid());

        var saved = await client.Ok("POST", Admin, Counts(a.Id, 3, 4, 1, 5, 0, 0));
        Assert.Equal(3, (int)saved["playType1RightCount"]);
        await client.Ok("POST", $"{Admin}/many", new[] { Counts(b.Id, 1, 4, 4, 5, 2, 3), Counts(c.Id, 2, 4, 3, 5, 1, 3), Counts(off.Id, 1, 1, 1, 1, 1, 1) });

        // Rates: a 0.75 / 0.2 / 0 (no tries), b 0.25 / 0.8 / 0.667, c 0.5 / 0.6 / 0.333; the inactive section is not listed.
        async Task<Guid[]> Order(string url, params string[] expectedFields)
        {
            var page = await client.Ok("GET", url + "&MaxResultCount=1000");
            var items = page["items"].Where(x => mine.Contains((Guid)x["sectionId"])).ToList();
            // Field names are compared as sorted sets; the public page must not expose id or the
            // counts.
            Assert.All(items, x => Assert.Equal(expectedFields.OrderBy(f => f), ((Newtonsoft.Json.Linq.JObject)x).Properties().Select(p => p.Name).OrderBy(f => f)));
            return items.Select(x => (Guid)x["sectionId"]).ToArray();
        }

        string[] adminFields = { "id", "sectionId", "eventName", "sectionScore", "playType1RightCount", "playType1Count", "playType1Probability", "playType2RightCount", "playType2Count", "playType2Probability", "playType3RightCount", "playType3Count", "playType3Probability" };
        string[] publicFields = { "sectionId", "eventName", "sectionScore", "playType1Probability", "playType2Probability", "playType3Probability" };
        foreach (string service in new[] { Admin, "/api/app/section-probability-statistics" })
        {
            string[] fields = service == Admin ? adminFields : publicFields;
            // SortType=1 sorts ascending: play type 1 rates 0.25, 0.5 and 0.75 give b, c, a.
            Assert.Equal(new[] { b.Id, c.Id, a.Id }, await Order($"{service}/page?PlayType=1&SortType=1", fields));
            // Without SortType the order is descending: a, c, b.
            Assert.Equal(new[] { a.Id, c.Id, b.Id }, await Order($"{service}/page?PlayType=1", fields));
            // SortType=2 sorts descending: play type 2 rates 0.8, 0.6 and 0.2 give b, c, a.
            Assert.Equal(new[] { b.Id, c.Id, a.Id }, await Order($"{service}/page?PlayType=2&SortType=2", fields));
            // a's play type 3, with no tries, ranks as 0, below c's 0.333 and b's 0.667.
            Assert.Equal(new[] { a.Id, c.Id, b.Id }, await Order($"{service}/page?PlayType=3&SortType=1", fields));
        }

        var stored = await _host.Read(db => db.Set<SectionProbabilityStatistics>().SingleAsync(x => x.SectionId == b.Id));
        Assert.Equal((0.25m, 0.8m), (stored.PlayType1Probability, stored.PlayType2Probability));
        // b's WinOrLoseScoreProbability equals its play type 3 rate of 2 / 3, compared to 10
        // decimal places.
        Assert.Equal(2 / 3m, stored.WinOrLoseScoreProbability, 10);

        // All or nothing: one bad item in the batch, nothing is written.
        var (status, _) = await client.Send("POST", $"{Admin}/many", new object[] { Counts(a.Id, 1, 1, 1, 1, 1, 1), new { sectionId = "not an id" } });
        Assert.NotEqual(200, status);
        // a still has only the one row from its first save.
        Assert.Equal(1, await _host.Read(db => db.Set<SectionProbabilityStatistics>().CountAsync(x => x.SectionId == a.Id)));
    }
}
