/*
 * Adds two order endpoints that both resolve the application id from the request, falling back to
 * the caller's own. The first asks the transaction summaries service to build a report for one
 * order. The second fetches the order groups for a given date from the order service client, sets
 * each group's Type to "Order", and saves the list through IOrderService.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.Business;
using GALREVAN.OrderService.Business;
using GALREVAN.OrderService.Client;
using GALREVAN.ZalroLio.Business.TransactionSummaries;

namespace GALREVAN.ZalroLio.Apis.Controllers;

[ApiVersion("1.0")]
[Route("v{api-version:apiVersion}/orders")]
[ApiController]
public class OrderExtendController : ApiControllerBase
{
    /// <summary>
    /// The summaries service handles reports, the client fetches orders remotely, and the order
    /// service persists the synced details.
    /// </summary>
    private readonly ITransactionSummariesServices _transactionSummariesServices;
    private readonly IOrderService _service;
    private readonly IOrderServiceClient _orderServiceClient;

    public OrderExtendController(
        IHttpRequestHelper httpRequestHelper,
        ILogger<ApiControllerBase> logger,
        ITransactionSummariesServices transactionSummariesServices,
        IOrderServiceClient orderServiceClient,
        IOrderService service
    ): base(httpRequestHelper, logger)
    {
        _transactionSummariesServices = transactionSummariesServices;
        _service = service;
        _orderServiceClient = orderServiceClient;
    }

    [HttpPost("{id:guid}/report")]
    public async Task<IActionResult> GenerateReportByOrderAsync(
        [FromRoute] Guid id
    )
    {
        var response = await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
        {
            // The caller's UserId is passed along with the order id and the resolved application
            // id.
            var result = await _transactionSummariesServices.GenerateReportByOrderAsync(applicationId ?? actor.ApplicationId, id, actor.UserId);
            return result;
        });
        return response;
    }

    [HttpPost("sync-payment")]
    public async Task<IActionResult> SyncOrderAsync(
        [FromQuery] DateTime orderDate)
    {
        var response = await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
        {
            var appId = applicationId ?? actor.ApplicationId;
            var responseOrderGroup = await _orderServiceClient.GetOrdersAsync(appId, orderDate);

            // When the client returns no data at all, the action reports success without saving
            // anything. An empty list still passes through to SaveOrderDetailAsync.
            if (responseOrderGroup.Data == null)
            {
                return true;
            }
            // Mapping type
            var listMapping = new List<OrderGroup>();
            foreach (var orderGroup in responseOrderGroup.Data)
            {
                // Type is set on the fetched objects themselves, so listMapping holds the same
                // instances with the value applied.
                orderGroup.Type = "Order";
                listMapping.Add(orderGroup);
            }

            // The whole actor is passed here rather than just its UserId.
            await _service.SaveOrderDetailAsync(appId, listMapping, actor);
            return true;
        });
        return response;
    }
}
