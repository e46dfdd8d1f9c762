/*
 * Checks the host itself: the anonymous and signed-in sports pages, the 401 error body for
 * authorized services, and that dependency injection can build every concrete application service
 * in the application module's assembly.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using QuaviNia.XTime.SportAnalyse.Public;
using QuaviNia.XTime.SportAnalyse.Sport;
using Volo.Abp.Application.Services;
using Xunit;

namespace QuaviNia.XTime.SportAnalyse.Tests;

[Collection(HostCollection.Name)]
public class HostTests
{
    private readonly SportAnalyseHost _host;

    public HostTests(SportAnalyseHost host)
    {
        _host = host;
    }

    [Fact]
    public async Task Sports_of_a_channel_page_through_http()
    {
        Guid channelId = Guid.NewGuid();
        var client = _host.Client();
        // A fresh channel has no sports yet, so totalCount starts at 0.
        var empty = await client.Ok("GET", $"/api/app/sports-public/page?ChannelId={channelId}&PageIndex=1&PageSize=10");
        Assert.Equal(0, (int)empty["totalCount"]);

        // Two normal sports and one disabled, with sorts 1 to 3.
        await _host.Add(
            Row.New<Sports>(x => { x.ChannelId = channelId; x.Status = CommonStatus.Normal; x.Title = "篮球"; x.Code = "basketball"; x.Sort = 1; }),
            Row.New<Sports>(x => { x.ChannelId = channelId; x.Status = CommonStatus.Normal; x.Title = "足球"; x.Code = "football"; x.Sort = 2; }),
            Row.New<Sports>(x => { x.ChannelId = channelId; x.Status = CommonStatus.Disabled; x.Title = "网球"; x.Code = "tennis"; x.Sort = 3; }));

        var page = await client.Ok("GET", $"/api/app/sports-public/page?ChannelId={channelId}&PageIndex=1&PageSize=10");
        // The disabled sport is left out, and the sort-2 sport lists first.
        Assert.Equal(2, (int)page["totalCount"]);
        Assert.Equal(new[] { "football", "basketball" }, page["items"].Select(x => (string)x["code"]));
        string url = $"/api/app/sports/page?ChannelId={channelId}&Keyword={Uri.EscapeDataString("篮")}&PageIndex=1&PageSize=10";
        // The authorized /sports route filters by an escaped non-ASCII keyword and is called with
        // a signed-in client.
        Assert.Equal(new[] { "basketball" }, (await _host.Client(Guid.NewGuid()).Ok("GET", url))["items"].Select(x => (string)x["code"]));
    }

    [Fact]
    public async Task Authorized_services_need_a_signed_in_user()
    {
        string url = $"/api/app/sports/page?ChannelId={Guid.NewGuid()}&PageIndex=1&PageSize=10";
        // An anonymous call answers 401 with an error object that carries a message.
        var (status, body) = await _host.Client().Send("GET", url);
        Assert.Equal(401, status);
        Assert.NotNull(body["error"]["message"]);
        // The same route succeeds for any signed-in user id.
        await _host.Client(Guid.NewGuid()).Ok("GET", url);
    }

    [Fact]
    public void Every_application_service_resolves()
    {
        // Services are resolved from a scope so that scoped registrations can be built.
        using var scope = _host.Services.CreateScope();
        var types = typeof(SportAnalyseApplicationModule).Assembly.GetTypes()
            .Where(t => typeof(ApplicationService).IsAssignableFrom(t) && !t.IsAbstract)
            .ToList();
        // A lower bound on the count, so a scan that finds few or no types fails instead of
        // passing with nothing checked.
        Assert.True(types.Count > 40);
        foreach (Type type in types)
        {
            // GetRequiredService throws when a type or one of its dependencies is not registered,
            // which fails the test.
            Assert.NotNull(scope.ServiceProvider.GetRequiredService(type));
        }
    }
}
