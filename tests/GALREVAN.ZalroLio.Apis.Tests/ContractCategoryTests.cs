/*
 * Drives the IMN and MMSI endpoints through the same calls: a create, read, replace, patch and
 * delete cycle; search, sort and paging with a bulk delete; and the answers for a missing caller,
 * a bad filter, an unknown id and another application's rows. Each test makes its own application
 * id, so rows from other tests in the shared fixture database never enter its counts.
 */
using System.Net;
using System.Net.Http.Json;

namespace GALREVAN.ZalroLio.Apis.Tests;

/// <summary>The IMN and MMSI jobs: both controllers take the same calls; only the second field differs.</summary>
public class ContractCategoryTests : IClassFixture<ApiFixture>
{
    private readonly ApiFixture _fixture;

    public ContractCategoryTests(ApiFixture fixture)
    {
        _fixture = fixture;
    }

    [Theory]
    [InlineData("imn", "description")]
    [InlineData("mmsi", "shipName")]
    public async Task CreateFindUpdatePatchAndDelete(string resource, string field)
    {
        var client = _fixture.CreateClient(Guid.NewGuid());
        // The second field comes from the test data, so one dictionary body fits both resources;
        // the answer's data carries the new id.
        var created = await (await client.PostAsJsonAsync($"v1/{resource}", new Dictionary<string, string> { ["number"] = "870773100001", [field] = "first" })).ReadDataAsync();
        var id = (string)created["id"]!;

        var found = await (await client.GetAsync($"v1/{resource}/{id}")).ReadDataAsync();
        Assert.Equal("870773100001", (string)found["number"]!);

        // PUT sends only number, and the test expects the whole row to be replaced, so the field
        // set at creation comes back null.
        var updated = await (await client.PutAsJsonAsync($"v1/{resource}/{id}", new { number = "870773100002" })).ReadDataAsync();
        Assert.Equal("870773100002", (string)updated["number"]!);
        Assert.Null(updated[field]);

        // PATCH sends only the field, and number keeps the value the PUT gave it.
        var patched = await (await client.PatchAsJsonAsync($"v1/{resource}/{id}", new Dictionary<string, string> { [field] = "patched" })).ReadDataAsync();
        Assert.Equal("870773100002", (string)patched["number"]!);
        Assert.Equal("patched", (string)patched[field]!);

        // The delete answers the removed row's id, and a later read of that id is 404.
        var deleted = await (await client.DeleteAsync($"v1/{resource}/{id}")).ReadDataAsync();
        Assert.Equal(id, (string)deleted["id"]!);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"v1/{resource}/{id}")).StatusCode);
    }

    [Theory]
    [InlineData("imn", "description")]
    [InlineData("mmsi", "shipName")]
    public async Task PageSearchesSortsAndPagesThenDeleteMany(string resource, string field)
    {
        var client = _fixture.CreateClient(Guid.NewGuid());
        var ids = new List<string>();
        foreach (var (number, text) in new[] { ("1", "alpha"), ("2", "beta"), ("3", "beta") })
        {
            var created = await (await client.PostAsJsonAsync($"v1/{resource}", new Dictionary<string, string> { ["number"] = number, [field] = text })).ReadDataAsync();
            ids.Add((string)created["id"]!);
        }

        // The query carries page, size, sort and a JSON filter. "beta" matches numbers 2 and 3,
        // -number orders them 3 then 2, and size 1 gives two pages with 3 first.
        var page = await (await client.GetAsync($"v1/{resource}?page=1&size=1&sort=-number&filter={Uri.EscapeDataString("{\"fullTextSearch\":\"beta\"}")}")).ReadDataAsync();
        Assert.Equal(2, (int)page["totalRecords"]!);
        Assert.Equal(2, (int)page["totalPages"]!);
        Assert.Equal("3", (string)page["content"]![0]!["number"]!);

        // The POST body uses the PaginationRequest names instead. With no search, all three rows
        // count; ascending number puts 1 and 2 on page one, so page two holds only 3.
        var filtered = await (await client.PostAsJsonAsync($"v1/{resource}/filter", new { sort = "number", pageSize = 2, currentPage = 2 })).ReadDataAsync();
        Assert.Equal(3, (int)filtered["totalRecords"]!);
        Assert.Equal("3", (string)filtered["content"]![0]!["number"]!);

        // The deleted ids are compared after sorting, so the answer's order does not matter; one
        // row is left.
        var deleted = await (await client.PostAsJsonAsync($"v1/{resource}/delete-many", ids.Take(2))).ReadDataAsync();
        Assert.Equal(ids.Take(2).Order(), deleted.AsArray().Select(row => (string)row!["id"]!).Order());
        Assert.Equal(1, (int)(await (await client.GetAsync($"v1/{resource}")).ReadDataAsync())["totalRecords"]!);
    }

    [Fact]
    public async Task AnswersUnauthorizedBadRequestNotFoundAndHidesOtherApplications()
    {
        var client = _fixture.CreateClient(Guid.NewGuid());
        var other = _fixture.CreateClient(Guid.NewGuid());
        var id = (string)(await (await client.PostAsJsonAsync("v1/imn", new { number = "1" })).ReadDataAsync())["id"]!;

        // A client made straight from the factory sends no X-User-Id or X-Application-Id, so no
        // caller is read and the call is 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await _fixture.Factory.CreateClient().GetAsync("v1/imn")).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("v1/imn?filter=notjson")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"v1/imn/{Guid.NewGuid()}")).StatusCode);

        // The other application sees nothing of the row: 0 in its list, 404 on replace and delete,
        // and an empty list from delete-many. The owner still has its one row.
        Assert.Equal(0, (int)(await (await other.GetAsync("v1/imn")).ReadDataAsync())["totalRecords"]!);
        Assert.Equal(HttpStatusCode.NotFound, (await other.PutAsJsonAsync($"v1/imn/{id}", new { number = "2" })).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await other.DeleteAsync($"v1/imn/{id}")).StatusCode);
        Assert.Empty((await (await other.PostAsJsonAsync("v1/imn/delete-many", new[] { id })).ReadDataAsync()).AsArray());
        Assert.Equal(1, (int)(await (await client.GetAsync("v1/imn")).ReadDataAsync())["totalRecords"]!);
    }
}
