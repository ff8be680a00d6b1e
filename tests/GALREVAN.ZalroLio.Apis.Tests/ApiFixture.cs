using System.Text.Json.Nodes;
using GALREVAN.Stubs.Hosts;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.Testing;

namespace GALREVAN.ZalroLio.Apis.Tests;

/// <summary>The stand-in hosts on a free loopback port, and the program as it starts, calling them.</summary>
public class ApiFixture : IAsyncLifetime
{
    /// <summary>
    /// Port 0 lets the system pick a free port, so fixtures running at once don't collide.
    /// </summary>
    private readonly WebApplication _hosts = StandInHosts.Build(["--urls", "http://127.0.0.1:0"]);

    public WebApplicationFactory<Program> Factory { get; private set; } = null!;

    public HttpClient Hosts { get; } = new();

    public async Task InitializeAsync()
    {
        await _hosts.StartAsync();
        // Read after StartAsync, so it holds the port actually bound, not 0.
        Hosts.BaseAddress = new Uri(_hosts.Urls.First());
        Factory = CreateFactory(_hosts.Urls.First());
    }

    /// <summary>The program on a fresh SQLite file, with the hosts it calls at <paramref name="hostsUrl" />.</summary>
    public static WebApplicationFactory<Program> CreateFactory(string hostsUrl)
    {
        // GetTempFileName creates a new empty file on each call, so every factory starts on its
        // own database. The trailing slash makes relative paths resolve under the base address
        // instead of replacing its last segment.
        return new WebApplicationFactory<Program>().WithWebHostBuilder(builder => builder
            .UseSetting("ConnectionStrings:ZalroLio", $"Data Source={Path.GetTempFileName()}")
            .UseSetting("OrderService:BaseUrl", hostsUrl + "/")
            .UseSetting("Ssrs:ReportServerUrl", hostsUrl + "/ReportServer"));
    }

    /// <summary>A client whose caller belongs to <paramref name="applicationId" />.</summary>
    public HttpClient CreateClient(Guid applicationId, WebApplicationFactory<Program>? factory = null)
    {
        var client = (factory ?? Factory).CreateClient();
        client.DefaultRequestHeaders.Add("X-User-Id", Guid.NewGuid().ToString());
        client.DefaultRequestHeaders.Add("X-Application-Id", applicationId.ToString());
        return client;
    }

    /// <summary>The address of a stand-in host that was started, then stopped.</summary>
    public static async Task<string> StoppedHostsUrlAsync()
    {
        // Once stopped, nothing listens at this address, so calls to it are refused; tests use
        // this for the host-down answers.
        await using var hosts = StandInHosts.Build(["--urls", "http://127.0.0.1:0"]);
        await hosts.StartAsync();
        var url = hosts.Urls.First();
        await hosts.StopAsync();
        return url;
    }

    public async Task DisposeAsync()
    {
        Factory.Dispose();
        Hosts.Dispose();
        await _hosts.DisposeAsync();
    }
}

public static class HttpResponseExtensions
{
    public static async Task<JsonNode> ReadJsonAsync(this HttpResponseMessage response)
    {
        return JsonNode.Parse(await response.Content.ReadAsStringAsync())!;
    }

    /// <summary>The <c>data</c> of a 200 answer.</summary>
    public static async Task<JsonNode> ReadDataAsync(this HttpResponseMessage response)
    {
        // Checked first, so a non-200 answer fails here rather than as a missing "data".
        Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
        return (await response.ReadJsonAsync())["data"]!;
    }
}
