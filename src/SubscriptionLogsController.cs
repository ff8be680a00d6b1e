/*
 * Exposes HTTP endpoints to read, filter, create and update subscription log records, handing each
 * request to ISubscriptionLogsService. Every action runs its work as a lambda passed to the base
 * class's ExecuteFunction, which supplies an actor and an application id. When that id is null,
 * the actor's own ApplicationId is used instead. The GET filter takes its criteria as a JSON
 * query-string value and deserializes it into the same query model the POST filter endpoints take
 * in their body. Create and Update both map the request model to the service model and save it
 * through SaveAsync.
 */
using AutoMapper;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Constants;
using GALREVAN.ZalroLio.Business.SubscriptionLog;
using GALREVAN.ZalroLio.Entities.Logs;
using GALREVAN.ZalroLio.Entities.Model.Logs;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;

namespace GALREVAN.ZalroLio.Apis.Controllers;

[ApiVersion("1.0")]
[Route("v{api-version:apiVersion}/subscriptions/logs")]
[ApiController]
public class SubscriptionLogsController : ApiControllerBase
{

    private readonly ISubscriptionLogsService _service;
    public SubscriptionLogsController(
        ISubscriptionLogsService service,
        Framework.ApiUtils.Utils.IHttpRequestHelper httpRequestHelper,
        Microsoft.Extensions.Logging.ILogger<ApiControllerBase> logger
    ) : base(httpRequestHelper, logger)
    {
        // The base constructor receives the request helper and logger; this class keeps only the
        // service.
        _service = service;
    }

    /// <summary>
    /// The guid constraint means a non-GUID id does not match this route.
    /// </summary>
    [HttpGet("{id:guid}")]
    [ProducesResponseType(typeof(ResponseObject<SubscriptionLogsResponseModel>), 200)]
    public async Task<IActionResult> FindAsync(Guid id)
    {
        return await ExecuteFunction(async (actor, applicationId) =>
        {
            var response = await _service.FindAsync(id);
            return response;
        });
    }


    [HttpGet]
    [ProducesResponseType(typeof(ResponsePagination<SubscriptionLogsResponseModel>), 200)]
    public async Task<IActionResult> GetFilterAsync(
        [FromQuery] int page = 1,
        [FromQuery] int size = 20,
        [FromQuery] string sort = "",
        [FromQuery] string filter = "{}"
    )
    {
        return await ExecuteFunction(async (actor, applicationId) =>
        {
            // The default filter "{}" yields a query model with no criteria set.
            var request = JsonSerializer.Deserialize<SubscriptionLogsQueryModel>(filter, JsonSerializerOptionConstants.DefaultOption)!;
            // The separate page, size and sort parameters are assigned after deserializing, so
            // they override any paging or sort values inside the filter JSON.
            request.Sort = sort;
            request.PageSize = size;
            request.CurrentPage = page;

            var response = await _service.GetPageAsync(applicationId ?? actor.ApplicationId, request);
            return response;
        });
    }


    /// <summary>
    /// The whole query model, including any paging fields, comes from the body, and the result is
    /// passed to GetPageAsync.
    /// </summary>
    [HttpPost("filter")]
    [ProducesResponseType(typeof(ResponsePagination<SubscriptionLogsResponseModel>), 200)]
    public async Task<IActionResult> GetAllFilterAsync(
        [FromBody] SubscriptionLogsQueryModel filterObject
    )
    {
        return await ExecuteFunction(async (actor, applicationId) =>
        {
            var response = await _service.GetPageAsync(applicationId ?? actor.ApplicationId, filterObject);
            return response;
        });
    }

    [HttpPost("all")]
    [ProducesResponseType(typeof(ResponsePagination<SubscriptionLogsResponseModel>), 200)]
    public async Task<IActionResult> ListAllFilterAsync(
        [FromBody] SubscriptionLogsQueryModel filterObject
    )
    {
        return await ExecuteFunction(async (actor, applicationId) =>
        {
            // This endpoint uses ListAllAsync rather than GetPageAsync.
            var response = await _service.ListAllAsync(applicationId ?? actor.ApplicationId, filterObject);
            return response;
        });
    }

    [HttpPost]
    [ProducesResponseType(typeof(ResponseUpdate), 200)]
    public async Task<IActionResult> Create([FromBody] SubscriptionLogsRequestModel requestModel)
    {
        return await ExecuteFunction(async (actor, applicationId) =>
        {
            var mapper = AutoMapperUtils.GetIgnoreNullMapper<SubscriptionLogsRequestModel, SubscriptionLogsModel>();
            var request = mapper.Map<SubscriptionLogsRequestModel, SubscriptionLogsModel>(requestModel);
            // The acting user's id is passed alongside the mapped model.
            var model = await _service.SaveAsync(applicationId ?? actor.ApplicationId, request, actor.UserId);
            return model;
        });
    }

    [HttpPut("{id:guid}")]
    [ProducesResponseType(typeof(ResponseUpdate), 200)]
    public async Task<IActionResult> Update(Guid id, [FromBody] SubscriptionLogsRequestModel requestModel)
    {
        return await ExecuteFunction(async (actor, applicationId) =>
        {
            var appId = applicationId ?? actor.ApplicationId;
            var mapper = AutoMapperUtils.GetIgnoreNullMapper<SubscriptionLogsRequestModel, SubscriptionLogsModel>();
            var request = mapper.Map<SubscriptionLogsRequestModel, SubscriptionLogsModel>(requestModel);
            // Id is assigned after mapping, so the route id is the one saved whatever the mapping
            // set.
            request.Id = id;
            var model = await _service.SaveAsync(appId, request, actor.UserId);
            return model;
        });
    }
}
