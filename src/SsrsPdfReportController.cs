/*
 * An ASP.NET Core API controller that serves SSRS report metadata, option lists for report
 * parameters, and PDF renderings of named reports. Each action passes a lambda to the inherited
 * ExecuteFunction, and these lambdas ignore the actor and applicationId it supplies. For a PDF,
 * the report service turns the route name and body dictionary into a request carrying a report
 * path and parameters. The billing execution service then renders that request, and the resulting
 * bytes are returned as a file download.
 */
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.ZalroLio.Business.BillingReport;
using GALREVAN.ZalroLio.ETLBusiness.SsrsReports;

namespace GALREVAN.ZalroLio.Apis.Controllers;

[ApiVersion("1.0")]
[Route("v{api-version:apiVersion}/ssrs-pdf-reports")]
[ApiController]
public class SsrsPdfReportController : ApiControllerBase
{
    /// <summary>
    /// Sent as the render format to the execution service; the ".pdf" file-name suffix is appended
    /// separately when the file is returned.
    /// </summary>
    private const string PdfFormat = "pdf";
    private readonly IBillingReportExecutionServices _billingReportExecutionServices;
    private readonly ISsrsReportService _ssrsReportService;
    private readonly ISsrsReportOptionService _ssrsReportOptionService;

    public SsrsPdfReportController(
        IBillingReportExecutionServices billingReportExecutionServices,
        ISsrsReportService ssrsReportService,
        ISsrsReportOptionService ssrsReportOptionService,
        IHttpRequestHelper httpRequestHelper,
        ILogger<SsrsPdfReportController> logger)
        : base(httpRequestHelper, logger)
    {
        _billingReportExecutionServices = billingReportExecutionServices;
        _ssrsReportService = ssrsReportService;
        _ssrsReportOptionService = ssrsReportOptionService;
    }

    [HttpGet("metadata")]
    public async Task<IActionResult> GetMetadata()
    {
        // GetMetadata is synchronous, so its result is wrapped in Task.FromResult<object> to fit
        // the asynchronous delegate.
        return await ExecuteFunction(
            (actor, applicationId) => Task.FromResult<object>(_ssrsReportService.GetMetadata()));
    }

    [HttpGet("options/months")]
    public async Task<IActionResult> GetMonthOptions()
    {
        return await ExecuteFunction<IReadOnlyCollection<SsrsReportOptionModel>>(
            async (actor, applicationId) => await _ssrsReportOptionService.GetMonthsAsync());
    }

    [HttpGet("options/customers-aaic")]
    public async Task<IActionResult> GetAaicCustomerOptions([FromQuery] DateTime thang)
    {
        // The month comes from the query string and is passed to the option service unchanged.
        return await ExecuteFunction<IReadOnlyCollection<SsrsReportOptionModel>>(
            async (actor, applicationId) => await _ssrsReportOptionService.GetAaicCustomersAsync(thang));
    }

    [HttpGet("options/customers-khqt")]
    public async Task<IActionResult> GetKhqtCustomerOptions([FromQuery] DateTime thang)
    {
        return await ExecuteFunction<IReadOnlyCollection<SsrsReportOptionModel>>(
            async (actor, applicationId) => await _ssrsReportOptionService.GetKhqtCustomersAsync(thang));
    }

    [HttpPost("{reportName}/pdf")]
    public Task<IActionResult> RenderPdf(
        [FromRoute] string reportName,
        [FromBody] Dictionary<string, string>? query)
    {
        // The body dictionary may be null; it is forwarded as is, so BuildPdfRenderRequest decides
        // how a missing body is treated.
        return RenderPdfAsync(reportName, query);
    }

    private async Task<IActionResult> RenderPdfAsync(
        string reportName,
        Dictionary<string, string>? query)
    {
        return await ExecuteFunction<FileContentResult>(async (actor, applicationId) =>
        {
            var request = _ssrsReportService.BuildPdfRenderRequest(reportName, query);
            // The middle tuple element is discarded, and the content type comes from the service
            // rather than being fixed to PDF.
            var (content, _, contentType) = await _billingReportExecutionServices.GetReportForDownloadAsync(
                request.ReportPath,
                request.Parameters,
                PdfFormat);

            // The download name is taken from the built request's ReportName, not from the raw
            // route value.
            return File(content, contentType, request.ReportName + ".pdf");
        });
    }
}
