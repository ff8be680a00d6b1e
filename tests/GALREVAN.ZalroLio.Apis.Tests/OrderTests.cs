using System.Net;
using System.Net.Http.Json;
using GALREVAN.ZalroLio.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.ZalroLio.Apis.Tests;

/// <summary>Payment sync from the order service, and the report by order.</summary>
public class OrderTests : IClassFixture<ApiFixture>
{
    private readonly ApiFixture _fixture;

    public OrderTests(ApiFixture fixture)
    {
        _fixture = fixture;
    }

    /// <summary>Posts an order group to the stand-in order service and answers its id.</summary>
    public static async Task<Guid> PostOrderAsync(HttpClient hosts, Guid applicationId, string orderDate, string customerCode, string customerType, params (int Quantity, decimal Amount)[] details)
    {
        var id = Guid.NewGuid();
        var lines = details.Select(detail => new { id = Guid.NewGuid(), productName = "Airtime", quantity = detail.Quantity, amount = detail.Amount });
        var orderGroup = new { id, applicationId, code = "ORD-" + customerCode, orderDate, customerCode, customerName = "Customer " + customerCode, customerType, details = lines };
        (await hosts.PostAsJsonAsync("v1/orders", orderGroup)).EnsureSuccessStatusCode();
        return id;
    }

    [Fact]
    public async Task SyncPaymentStoresThatDaysOrdersOnceAndReportSumsOneOrder()
    {
        var applicationId = Guid.NewGuid();
        var client = _fixture.CreateClient(applicationId);
        // First order: quantities 2 + 3 = 5 and amounts 10.5 + 1.5 = 12. The test expects amounts
        // summed as given, not multiplied by quantity.
        var first = await PostOrderAsync(_fixture.Hosts, applicationId, "2026-11-05", "C1", "AAIC", (2, 10.5m), (3, 1.5m));
        await PostOrderAsync(_fixture.Hosts, applicationId, "2026-11-05", "C2", "KHQT", (1, 4m));
        var otherDay = await PostOrderAsync(_fixture.Hosts, applicationId, "2026-11-06", "C3", "KHQT", (1, 4m));

        // Syncing the same day twice must still leave one copy of each group, since the save
        // deletes groups with the same ids before adding them.
        for (var sync = 0; sync < 2; sync++)
        {
            Assert.True((bool)await (await client.PostAsync("v1/orders/sync-payment?orderDate=2026-11-05", null)).ReadDataAsync());
        }

        // A day with no orders still answers true.
        Assert.True((bool)await (await client.PostAsync("v1/orders/sync-payment?orderDate=2026-11-07", null)).ReadDataAsync());
        using (var scope = _fixture.Factory.Services.CreateScope())
        {
            var stored = await scope.ServiceProvider.GetRequiredService<ZalroLioDbContext>().OrderGroups
                .Include(orderGroup => orderGroup.Details).Where(orderGroup => orderGroup.ApplicationId == applicationId).ToListAsync();
            // Only the two 2026-11-05 groups are stored, each with Type "Order", and their 2 + 1
            // lines make 3 details.
            Assert.Equal(2, stored.Count);
            Assert.All(stored, orderGroup => Assert.Equal("Order", orderGroup.Type));
            Assert.Equal(3, stored.Sum(orderGroup => orderGroup.Details.Count));
        }

        // The report is asked for twice, and the order still has just one summary row, with the
        // month stored as its first day.
        await client.PostAsync($"v1/orders/{first}/report", null);
        var summary = await (await client.PostAsync($"v1/orders/{first}/report", null)).ReadDataAsync();
        Assert.Equal(5, (int)summary["totalQuantity"]!);
        Assert.Equal(12m, (decimal)summary["totalAmount"]!);
        Assert.Equal(new DateTime(2026, 11, 1), (DateTime)summary["month"]!);
        Assert.Equal("AAIC", (string)summary["customerType"]!);
        using (var scope = _fixture.Factory.Services.CreateScope())
        {
            Assert.Equal(1, await scope.ServiceProvider.GetRequiredService<ZalroLioDbContext>().TransactionSummaries.CountAsync(s => s.OrderId == first));
        }

        // The 2026-11-06 order was never synced, and a caller of another application cannot see
        // the first order, so both are 404.
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsync($"v1/orders/{otherDay}/report", null)).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _fixture.CreateClient(Guid.NewGuid()).PostAsync($"v1/orders/{first}/report", null)).StatusCode);
    }

    [Fact]
    public async Task SyncPaymentOfAGroupStoredUnderAnotherApplicationFailsAndKeepsEveryStoredGroup()
    {
        // Application first stores taken, and second stores own. Then a copy of taken, labelled
        // with second, is posted, so second's next sync fetches own and taken. The delete removes
        // only own, because taken is held by first; the insert fails, and the rollback brings own
        // back. The result is a 500, both rows kept, and taken still under first.
        var (first, second) = (Guid.NewGuid(), Guid.NewGuid());
        var taken = await PostOrderAsync(_fixture.Hosts, first, "2026-11-12", "C1", "AAIC", (1, 4m));
        var own = await PostOrderAsync(_fixture.Hosts, second, "2026-11-12", "C2", "AAIC", (1, 4m));
        await _fixture.CreateClient(first).PostAsync("v1/orders/sync-payment?orderDate=2026-11-12", null);
        await _fixture.CreateClient(second).PostAsync("v1/orders/sync-payment?orderDate=2026-11-12", null);
        var orderGroup = new { id = taken, applicationId = second, code = "ORD-C3", orderDate = "2026-11-12", customerCode = "C3", details = Array.Empty<object>() };
        (await _fixture.Hosts.PostAsJsonAsync("v1/orders", orderGroup)).EnsureSuccessStatusCode();

        var response = await _fixture.CreateClient(second).PostAsync("v1/orders/sync-payment?orderDate=2026-11-12", null);

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        using var scope = _fixture.Factory.Services.CreateScope();
        var stored = await scope.ServiceProvider.GetRequiredService<ZalroLioDbContext>().OrderGroups.Where(group => group.Id == taken || group.Id == own).ToListAsync();
        Assert.Equal(2, stored.Count);
        Assert.Equal(first, stored.Single(group => group.Id == taken).ApplicationId);
    }

    [Fact]
    public async Task SyncPaymentAnswersServiceUnavailableWhenTheOrderServiceIsDown()
    {
        // The address was bound and then released, so nothing listens there and the sync must
        // answer 503.
        using var factory = ApiFixture.CreateFactory(await ApiFixture.StoppedHostsUrlAsync());
        var response = await _fixture.CreateClient(Guid.NewGuid(), factory).PostAsync("v1/orders/sync-payment?orderDate=2026-11-05", null);
        Assert.Equal(HttpStatusCode.ServiceUnavailable, response.StatusCode);
    }
}
