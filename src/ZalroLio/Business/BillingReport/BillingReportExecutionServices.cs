/*
 * Fetches a rendered report as bytes with its file extension and media type, so a caller can hand
 * it back as a download.
 */
namespace GALREVAN.ZalroLio.Business.BillingReport;

public interface IBillingReportExecutionServices
{
    Task<(byte[] Content, string Extension, string ContentType)> GetReportForDownloadAsync(string reportPath, IDictionary<string, string> parameters, string format);
}

/// <summary>Renders a report through SSRS URL access on the report server at <c>Ssrs:ReportServerUrl</c>.</summary>
public class BillingReportExecutionServices : IBillingReportExecutionServices
{
    private readonly HttpClient _httpClient;
    private readonly string _reportServerUrl;

    public BillingReportExecutionServices(HttpClient httpClient, IConfiguration configuration)
    {
        _httpClient = httpClient;
        _reportServerUrl = configuration["Ssrs:ReportServerUrl"]!;
    }

    /// <summary>GET {url}?{reportPath}&amp;rs:Format={format}&amp;{name}={value}...; a failed call throws HttpRequestException.</summary>
    public async Task<(byte[] Content, string Extension, string ContentType)> GetReportForDownloadAsync(string reportPath, IDictionary<string, string> parameters, string format)
    {
        // Each parameter is escaped, so {"Customer": "A B"} adds "&Customer=A%20B"; an empty
        // dictionary adds nothing.
        var query = string.Concat(parameters.Select(parameter => $"&{Uri.EscapeDataString(parameter.Key)}={Uri.EscapeDataString(parameter.Value)}"));
        using var response = await _httpClient.GetAsync($"{_reportServerUrl}?{reportPath}&rs:Format={format}{query}");
        // The controller base maps this HttpRequestException to 503.
        response.EnsureSuccessStatusCode();
        // The extension is the format lowercased, so PDF gives pdf. Without a Content-Type header,
        // the type falls back to application/octet-stream.
        return (await response.Content.ReadAsByteArrayAsync(), format.ToLowerInvariant(), response.Content.Headers.ContentType?.MediaType ?? "application/octet-stream");
    }
}
