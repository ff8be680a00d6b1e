/*
 * Checks the fee extension endpoints and the two log endpoints with the same calls: create, read,
 * page and search, update and delete, and that each application sees only its own rows. Every test
 * makes its own application ids, so the counts hold in the shared fixture database.
 */
using System.Net;
using System.Net.Http.Json;

namespace GALREVAN.ZalroLio.Apis.Tests;

/// <summary>Subscription fee extensions, subscription fee logs and subscription logs.</summary>
public class SubscriptionTests : IClassFixture<ApiFixture>
{
    private const string Extensions = "v1/subscription-fee-extensions";
    private readonly ApiFixture _fixture;

    public SubscriptionTests(ApiFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public async Task FeeExtensionsCreateFindPageUpdateAndDelete()
    {
        var client = _fixture.CreateClient(Guid.NewGuid());
        var winter = await (await client.PostAsJsonAsync(Extensions, new { name = "Winter surcharge", amount = 12.5m, fromDate = "2026-12-01", toDate = "2027-02-28" })).ReadDataAsync();
        var port = await (await client.PostAsJsonAsync(Extensions, new { name = "Port fee", amount = 3m, fromDate = "2026-01-01", toDate = "2026-12-31" })).ReadDataAsync();
        Assert.Equal("Winter surcharge", (string)winter["name"]!);
        var id = (string)port["id"]!;

        var found = await (await client.GetAsync($"{Extensions}/{id}")).ReadDataAsync();
        Assert.Equal(3m, (decimal)found["amount"]!);

        // -amount puts Winter surcharge (12.5) before Port fee (3), and size 1 still reports both
        // records.
        var page = await (await client.GetAsync($"{Extensions}?sort=-amount&size=1")).ReadDataAsync();
        Assert.Equal(2, (int)page["totalRecords"]!);
        Assert.Equal("Winter surcharge", (string)page["content"]![0]!["name"]!);
        // Only Port fee contains "Port", so the search finds that one row.
        var filtered = await (await client.PostAsJsonAsync($"{Extensions}/filter", new { fullTextSearch = "Port" })).ReadDataAsync();
        Assert.Equal(id, (string)filtered["content"]!.AsArray().Single()!["id"]!);

        var updated = await (await client.PutAsJsonAsync($"{Extensions}/{id}", new { name = "Port fee 2026", amount = 4m, fromDate = "2026-01-01", toDate = "2026-12-31" })).ReadDataAsync();
        Assert.Equal("Port fee 2026", (string)updated["name"]!);
        // Reading again shows that the new amount was stored, not just echoed back.
        Assert.Equal(4m, (decimal)(await (await client.GetAsync($"{Extensions}/{id}")).ReadDataAsync())["amount"]!);

        // The delete answers the removed row's name along with its id.
        var deleted = await (await client.DeleteAsync($"{Extensions}/{id}")).ReadDataAsync();
        Assert.Equal("Port fee 2026", (string)deleted["name"]!);
        // An empty id list is refused with 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync($"{Extensions}/delete-many", Array.Empty<Guid>())).StatusCode);
        // Port fee is already gone, so only Winter surcharge is answered as deleted.
        var deletedMany = await (await client.PostAsJsonAsync($"{Extensions}/delete-many", new[] { winter["id"], port["id"] })).ReadDataAsync();
        Assert.Equal((string)winter["id"]!, (string)deletedMany.AsArray().Single()!["id"]!);
    }

    [Fact]
    public async Task FeeExtensionsOfAnotherApplicationAreNotSeen()
    {
        var client = _fixture.CreateClient(Guid.NewGuid());
        var other = _fixture.CreateClient(Guid.NewGuid());
        // Only a name is sent, and the test expects the call to be accepted with the other fields
        // left at their defaults.
        var id = (string)(await (await client.PostAsJsonAsync(Extensions, new { name = "Mine" })).ReadDataAsync())["id"]!;

        // To the other application the row does not exist: reading and replacing it give 404, and
        // its list has 0 rows. The owner can still read it.
        Assert.Equal(HttpStatusCode.NotFound, (await other.GetAsync($"{Extensions}/{id}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await other.PutAsJsonAsync($"{Extensions}/{id}", new { name = "Theirs" })).StatusCode);
        Assert.Equal(0, (int)(await (await other.GetAsync(Extensions)).ReadDataAsync())["totalRecords"]!);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"{Extensions}/{id}")).StatusCode);
    }

    /// <summary>
    /// Both log endpoints take subscriptionCode and amount. The text field differs: content for fee
    /// logs and action for subscription logs.
    /// </summary>
    [Theory]
    [InlineData("v1/subscription-fee/logs", "content")]
    [InlineData("v1/subscriptions/logs", "action")]
    public async Task LogsCreateFindPageListAllAndUpdate(string logs, string field)
    {
        var client = _fixture.CreateClient(Guid.NewGuid());
        var other = _fixture.CreateClient(Guid.NewGuid());
        // A Dictionary<string, object> lets the field name vary while amount goes out as a number.
        var first = await (await client.PostAsJsonAsync(logs, new Dictionary<string, object> { ["subscriptionCode"] = "SUB-1", ["amount"] = 10, [field] = "Renew" })).ReadDataAsync();
        await (await client.PostAsJsonAsync(logs, new Dictionary<string, object> { ["subscriptionCode"] = "SUB-2", [field] = "Suspend" })).ReadDataAsync();
        var id = (string)first["id"]!;

        Assert.Equal("SUB-1", (string)(await (await client.GetAsync($"{logs}/{id}")).ReadDataAsync())["subscriptionCode"]!);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"{logs}/{Guid.NewGuid()}")).StatusCode);

        // Ascending subscriptionCode with size 1 puts SUB-1 on page 1 and SUB-2 on page 2.
        var page = await (await client.GetAsync($"{logs}?sort=subscriptionCode&size=1&page=2")).ReadDataAsync();
        Assert.Equal("SUB-2", (string)page["content"]![0]!["subscriptionCode"]!);
        // Only the first log holds "Renew", so the search finds that one row.
        var filtered = await (await client.PostAsJsonAsync($"{logs}/filter", new { fullTextSearch = "Renew" })).ReadDataAsync();
        Assert.Equal(id, (string)filtered["content"]!.AsArray().Single()!["id"]!);
        // /all answers a plain array of every row, so pageSize 1 still gives both; the other
        // application gets none.
        Assert.Equal(2, (await (await client.PostAsJsonAsync($"{logs}/all", new { pageSize = 1 })).ReadDataAsync()).AsArray().Count);
        Assert.Empty((await (await other.PostAsJsonAsync($"{logs}/all", new { })).ReadDataAsync()).AsArray());

        // PUT replaces the text with Cancel. Another application's PUT of the same id is 404.
        var updated = await (await client.PutAsJsonAsync($"{logs}/{id}", new Dictionary<string, object> { ["subscriptionCode"] = "SUB-1", [field] = "Cancel" })).ReadDataAsync();
        Assert.Equal("Cancel", (string)updated[field]!);
        Assert.Equal(HttpStatusCode.NotFound, (await other.PutAsJsonAsync($"{logs}/{id}", new { subscriptionCode = "X" })).StatusCode);
    }
}
