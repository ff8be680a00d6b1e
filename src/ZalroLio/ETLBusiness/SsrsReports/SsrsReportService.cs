namespace GALREVAN.ZalroLio.ETLBusiness.SsrsReports;

/// <summary>One report of the catalogue: its name, its path on the report server and its parameters' names.</summary>
public class SsrsReportDefinition
{
    public string Name { get; set; } = string.Empty;

    public string Path { get; set; } = string.Empty;

    public List<string> Parameters { get; set; } = new();
}

public class SsrsPdfRenderRequest
{
    public string ReportName { get; set; } = string.Empty;

    public string ReportPath { get; set; } = string.Empty;

    public Dictionary<string, string> Parameters { get; set; } = new();
}

public interface ISsrsReportService
{
    IReadOnlyCollection<SsrsReportDefinition> GetMetadata();

    SsrsPdfRenderRequest BuildPdfRenderRequest(string reportName, Dictionary<string, string>? query);
}

/// <summary>The report catalogue: the section <c>SsrsReports</c> of the settings.</summary>
public class SsrsReportService : ISsrsReportService
{
    private readonly List<SsrsReportDefinition> _reports;

    public SsrsReportService(IConfiguration configuration)
    {
        _reports = configuration.GetSection("SsrsReports").Get<List<SsrsReportDefinition>>() ?? new();
    }

    public IReadOnlyCollection<SsrsReportDefinition> GetMetadata()
    {
        return _reports;
    }

    /// <summary>The report's path and those of its parameters that the query holds; a name not in the catalogue is refused.</summary>
    public SsrsPdfRenderRequest BuildPdfRenderRequest(string reportName, Dictionary<string, string>? query)
    {
        var report = _reports.FirstOrDefault(report => report.Name == reportName)
            ?? throw new ArgumentException($"The report '{reportName}' is not in the catalogue.", nameof(reportName));
        return new SsrsPdfRenderRequest
        {
            ReportName = report.Name,
            ReportPath = report.Path,
            Parameters = report.Parameters.Where(name => query?.ContainsKey(name) == true).ToDictionary(name => name, name => query![name])
        };
    }
}
