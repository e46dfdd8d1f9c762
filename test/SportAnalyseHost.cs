using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.SportAnalyse.EntityFrameworkCore;
using Xunit;

namespace QuaviNia.XTime.SportAnalyse.Tests;

/// <summary>
/// The host as the program joins it, on a fresh PostgreSQL database of its own that is dropped after the tests.
/// </summary>
public class SportAnalyseHost : WebApplicationFactory<Program>, IAsyncLifetime
{
    private readonly string _database = "sportanalyse_test_" + Guid.NewGuid().ToString("N");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:Default", $"Host=localhost;Port=5432;Database={_database};Username=postgres;Password=postgres");
        builder.UseSetting("Abp:Telemetry:IsEnabled", "false");
    }

    public Task InitializeAsync()
    {
        return Task.CompletedTask;
    }

    async Task IAsyncLifetime.DisposeAsync()
    {
        await Seed(db => db.Database.EnsureDeletedAsync());
        await base.DisposeAsync();
    }

    /// <summary>
    /// Runs <paramref name="action"/> on a DbContext of its own and saves (rows no endpoint creates).
    /// </summary>
    public async Task Seed(Func<SportAnalyseDbContext, Task> action)
    {
        using IServiceScope scope = Services.CreateScope();
        SportAnalyseDbContext db = scope.ServiceProvider.GetRequiredService<SportAnalyseDbContext>();
        await action(db);
        await db.SaveChangesAsync();
    }

    /// <summary>
    /// Adds rows and saves them.
    /// </summary>
    public Task Add(params object[] entities)
    {
        return Seed(db =>
        {
            db.AddRange(entities);
            return Task.CompletedTask;
        });
    }

    /// <summary>
    /// Reads through a DbContext of its own.
    /// </summary>
    public async Task<T> Read<T>(Func<SportAnalyseDbContext, Task<T>> read)
    {
        using IServiceScope scope = Services.CreateScope();
        return await read(scope.ServiceProvider.GetRequiredService<SportAnalyseDbContext>());
    }

    /// <summary>
    /// A client signed in as <paramref name="userId"/> (none: anonymous).
    /// </summary>
    public HttpClient Client(Guid? userId = null)
    {
        HttpClient client = CreateClient();
        if (userId.HasValue)
        {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", userId.ToString());
        }

        return client;
    }
}

/// <summary>
/// Rows of tables that no endpoint fills (their entities have no public constructor).
/// </summary>
public static class Row
{
    /// <summary>
    /// A new entity with a new id, set up by <paramref name="set"/>.
    /// </summary>
    public static T New<T>(Action<T> set = null)
    {
        T entity = (T)Activator.CreateInstance(typeof(T), true);
        typeof(T).GetProperty("Id").SetValue(entity, Guid.NewGuid());
        set?.Invoke(entity);
        return entity;
    }
}

/// <summary>
/// HTTP calls that read the JSON answer.
/// </summary>
public static class HttpJson
{
    /// <summary>
    /// Sends a call and returns the status and the parsed JSON body (null when empty).
    /// </summary>
    public static async Task<(int Status, JToken Body)> Send(this HttpClient client, string method, string url, object body = null)
    {
        using HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
        if (body != null)
        {
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        using HttpResponseMessage response = await client.SendAsync(request);
        string text = await response.Content.ReadAsStringAsync();
        return ((int)response.StatusCode, string.IsNullOrEmpty(text) ? null : JToken.Parse(text));
    }

    /// <summary>
    /// Sends a call that must succeed and returns its JSON body.
    /// </summary>
    public static async Task<JToken> Ok(this HttpClient client, string method, string url, object body = null)
    {
        (int status, JToken json) = await client.Send(method, url, body);
        Assert.True(status == 200, $"{method} {url} answered {status}: {json}");
        return json;
    }
}

/// <summary>
/// All tests share one host and database, one test at a time.
/// </summary>
[CollectionDefinition(Name)]
public class HostCollection : ICollectionFixture<SportAnalyseHost>
{
    public const string Name = "host";
}
