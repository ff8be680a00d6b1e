using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc.Testing;

namespace GALREVAN.ZalroLio.Apis.Tests;

/// <summary>The program as it starts, on a fresh SQLite file.</summary>
public class ApiFixture : IDisposable
{
    public WebApplicationFactory<Program> Factory { get; } = new WebApplicationFactory<Program>()
        .WithWebHostBuilder(builder => builder.UseSetting("ConnectionStrings:ZalroLio", $"Data Source={Path.GetTempFileName()}"));

    /// <summary>A client whose caller belongs to <paramref name="applicationId" />.</summary>
    public HttpClient CreateClient(Guid applicationId)
    {
        var client = Factory.CreateClient();
        client.DefaultRequestHeaders.Add("X-User-Id", Guid.NewGuid().ToString());
        client.DefaultRequestHeaders.Add("X-Application-Id", applicationId.ToString());
        return client;
    }

    public void Dispose()
    {
        Factory.Dispose();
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
        Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
        return (await response.ReadJsonAsync())["data"]!;
    }
}
