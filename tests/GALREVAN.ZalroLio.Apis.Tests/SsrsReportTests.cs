using System.Net;
using System.Net.Http.Json;
using System.Text;

namespace GALREVAN.ZalroLio.Apis.Tests;

/// <summary>The billing reports: catalogue, parameter options and PDF rendering.</summary>
public class SsrsReportTests : IClassFixture<ApiFixture>
{
    private const string Reports = "v1/ssrs-pdf-reports";
    private readonly ApiFixture _fixture;

    public SsrsReportTests(ApiFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public async Task MetadataListsBothReportsAndTheirParameters()
    {
        var reports = (await (await _fixture.CreateClient(Guid.NewGuid()).GetAsync($"{Reports}/metadata")).ReadDataAsync()).AsArray();
        // Report names and parameter names come back in the order the settings list them.
        Assert.Equal(["billing-aaic", "billing-khqt"], reports.Select(report => (string)report!["name"]!));
        Assert.All(reports, report => Assert.Equal(["thang", "customer"], report!["parameters"]!.AsArray().Select(name => (string)name!)));
    }

    [Fact]
    public async Task OptionsListTheMonthsNewestFirstAndThatMonthsCustomersOfOneType()
    {
        var applicationId = Guid.NewGuid();
        var client = _fixture.CreateClient(applicationId);
        // C3 is an October AAIC order, C1 a November AAIC one and C2 a November KHQT one. Each is
        // synced, then reported, so that a summary row exists for it.
        var orders = new[]
        {
            await OrderTests.PostOrderAsync(_fixture.Hosts, applicationId, "2026-10-15", "C3", "AAIC", (1, 5m)),
            await OrderTests.PostOrderAsync(_fixture.Hosts, applicationId, "2026-11-05", "C1", "AAIC", (1, 5m)),
            await OrderTests.PostOrderAsync(_fixture.Hosts, applicationId, "2026-11-05", "C2", "KHQT", (1, 5m))
        };
        foreach (var orderDate in new[] { "2026-10-15", "2026-11-05" })
        {
            await (await client.PostAsync($"v1/orders/sync-payment?orderDate={orderDate}", null)).ReadDataAsync();
        }

        foreach (var order in orders)
        {
            await (await client.PostAsync($"v1/orders/{order}/report", null)).ReadDataAsync();
        }

        var months = (await (await client.GetAsync($"{Reports}/options/months")).ReadDataAsync()).AsArray();
        // Months are given as first days, newest first, and labelled month/year.
        Assert.Equal(["2026-11-01", "2026-10-01"], months.Select(month => (string)month!["value"]!));
        Assert.Equal("11/2026", (string)months[0]!["label"]!);
        // For November only C1 is AAIC, since C3 is in October, and only C2 is KHQT. The value is
        // the customer code and the label its name.
        var aaic = (await (await client.GetAsync($"{Reports}/options/customers-aaic?thang=2026-11-01")).ReadDataAsync()).AsArray();
        Assert.Equal("C1", (string)aaic.Single()!["value"]!);
        Assert.Equal("Customer C1", (string)aaic.Single()!["label"]!);
        var khqt = (await (await client.GetAsync($"{Reports}/options/customers-khqt?thang=2026-11-01")).ReadDataAsync()).AsArray();
        Assert.Equal("C2", (string)khqt.Single()!["value"]!);
    }

    [Fact]
    public async Task PdfIsRenderedWithTheReportsParametersAndAnUnknownReportIsRefused()
    {
        var client = _fixture.CreateClient(Guid.NewGuid());
        var response = await client.PostAsJsonAsync($"{Reports}/billing-aaic/pdf", new { thang = "2026-11-01", customer = "C1", other = "x" });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("application/pdf", response.Content.Headers.ContentType!.MediaType);
        var pdf = Encoding.Latin1.GetString(await response.Content.ReadAsByteArrayAsync());
        Assert.StartsWith("%PDF", pdf);
        Assert.Contains("(/ZalroLio/Billing/AAIC)", pdf);
        Assert.Contains("(thang = 2026-11-01)", pdf);
        Assert.Contains("(customer = C1)", pdf);
        Assert.DoesNotContain("other", pdf);

        // A name not in the catalogue is refused with 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync($"{Reports}/billing-unknown/pdf", new { })).StatusCode);
    }

    [Fact]
    public async Task PdfAnswersServiceUnavailableWhenTheReportServerIsDown()
    {
        // The report server's address no longer answers, so rendering gives 503.
        using var factory = ApiFixture.CreateFactory(await ApiFixture.StoppedHostsUrlAsync());
        var response = await _fixture.CreateClient(Guid.NewGuid(), factory).PostAsJsonAsync($"{Reports}/billing-khqt/pdf", new { thang = "2026-11-01" });
        Assert.Equal(HttpStatusCode.ServiceUnavailable, response.StatusCode);
    }
}
