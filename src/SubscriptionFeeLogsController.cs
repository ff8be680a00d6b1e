using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Constants;
using GALREVAN.ZalroLio.Business.SubscriptionFeeLog;
using GALREVAN.ZalroLio.Entities.Model.Logs;
using GALREVAN.Framework.ApiUtils.Utils;

namespace GALREVAN.ZalroLio.Apis.Controllers;

/// <summary>
/// Exposes subscription fee logs under a versioned route. Every action runs inside ExecuteFunction,
/// which supplies the actor and an optional application id to the callback.
/// </summary>
[ApiVersion("1.0")]
[Route("v{api-version:apiVersion}/subscription-fee/logs")]
[ApiController]
public class SubscriptionFeeLogsController : ApiControllerBase
{
    /// <summary>
    /// All reads and writes go through this service. The controller itself holds no data.
    /// </summary>
    private readonly ISubscriptionFeeLogsService _service;

    public SubscriptionFeeLogsController(
        ISubscriptionFeeLogsService service,
        IHttpRequestHelper httpRequestHelper,
        ILogger<ApiControllerBase> logger) : base(httpRequestHelper, logger)
    {
        _service = service;
    }

    /// <summary>
    ///     Retrieves the subscription fee log identified by the provided identifier.
    /// </summary>
    /// <param name="id">
    ///     The unique identifier of the requested subscription fee log.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult" /> containing the serialized subscription fee log response when the
    ///     resource exists; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee log was retrieved successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpGet("{id:guid}")]
    [ProducesResponseType(typeof(ResponseObject<SubscriptionFeeLogsResponseModel>), 200)]
    public async Task<IActionResult> FindAsync(Guid id)
    {
        // The lookup is keyed by the id alone. No application id is passed to the service, unlike
        // the other endpoints in this controller.
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            var result = await _service.FindAsync(id);
            return result;
        });

        return response;
    }

    /// <summary>
    ///     Returns a paginated collection of subscription fee logs that match the supplied filter query.
    /// </summary>
    /// <param name="page">
    ///     The page number to retrieve. The value is 1-based and defaults to <c>1</c> when omitted.
    /// </param>
    /// <param name="size">
    ///     The maximum number of items to include in the response. Defaults to <c>20</c> when omitted.
    /// </param>
    /// <param name="sort">
    ///     A comma-separated list of properties to sort by. Prefix with <c>-</c> to indicate descending order.
    /// </param>
    /// <param name="filter">
    ///     A JSON-encoded filter expression that contains zero or more query parameters representing search clauses. The expected
    ///     type to use is <see cref="SubscriptionFeeLogsQueryModel"/>.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult"/> containing the paginated subscription fee logs response model when the operation
    ///     succeeds; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee logs were returned successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpGet]
    [ProducesResponseType(typeof(ResponsePagination<SubscriptionFeeLogsResponseModel>), 200)]
    public async Task<IActionResult> GetFilterAsync(
        [FromQuery] int page = 1,
        [FromQuery] int size = 20,
        [FromQuery] string sort = "",
        [FromQuery] string filter = "{}")
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            // The filter arrives as a JSON string in the query and is read with the shared default
            // serializer options. The default "{}" yields a query model with no search clauses
            // set.
            var filterObject = JsonSerializer.Deserialize<SubscriptionFeeLogsQueryModel>(
                filter,
                JsonSerializerOptionConstants.DefaultOption);
            // The query-string sort, size and page always overwrite any values of the same name
            // inside the JSON filter. When they are omitted, the defaults of 1 and 20 apply even
            // if the JSON carries its own paging.
            filterObject.Sort = sort;
            filterObject.PageSize = size;
            filterObject.CurrentPage = page;

            // The applicationId handed to the callback takes precedence. The actor's own
            // ApplicationId is used only when that value is null.
            var result = await _service.GetPageAsync(applicationId ?? actor.ApplicationId, filterObject);
            return result;
        });

        return response;
    }

    /// <summary>
    ///     Returns a paginated collection of subscription fee logs using the request body as the filter.
    /// </summary>
    /// <param name="filterObject">
    ///     The filter payload that contains pagination and search information. The handler expects a
    ///     <see cref="SubscriptionFeeLogsQueryModel"/>.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult"/> containing the paginated subscription fee logs response model when the operation
    ///     succeeds; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee logs were returned successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpPost("filter")]
    [ProducesResponseType(typeof(ResponsePagination<SubscriptionFeeLogsResponseModel>), 200)]
    public async Task<IActionResult> GetAllFilterAsync([FromBody] SubscriptionFeeLogsQueryModel filterObject)
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            // Unlike the GET endpoint, the body is passed through as-is, so paging and sort come
            // from the body's own CurrentPage, PageSize and Sort values.
            var result = await _service.GetPageAsync(applicationId ?? actor.ApplicationId, filterObject);
            return result;
        });

        return response;
    }

    /// <summary>
    ///     Returns every subscription fee log that matches the supplied filter payload.
    /// </summary>
    /// <param name="filterObject">
    ///     The filter payload that contains search criteria. The handler expects a
    ///     <see cref="SubscriptionFeeLogsQueryModel"/>.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult"/> containing the collection of subscription fee logs when the operation
    ///     succeeds; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee logs were returned successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpPost("all")]
    [ProducesResponseType(typeof(ResponsePagination<SubscriptionFeeLogsResponseModel>), 200)]
    public async Task<IActionResult> ListAllFilterAsync([FromBody] SubscriptionFeeLogsQueryModel filterObject)
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            // ListAllAsync is called instead of GetPageAsync, so this route sets no paging fields
            // on the filter.
            var result = await _service.ListAllAsync(applicationId ?? actor.ApplicationId, filterObject);
            return result;
        });

        return response;
    }

    /// <summary>
    ///     Creates a new subscription fee log record using the provided request payload.
    /// </summary>
    /// <param name="requestModel">
    ///     The subscription fee log request model that contains the data to persist.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult" /> containing the created subscription fee log when the operation
    ///     succeeds; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee log was created successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpPost]
    [ProducesResponseType(typeof(ResponseUpdate), 200)]
    public async Task<IActionResult> Create([FromBody] SubscriptionFeeLogsRequestModel requestModel)
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            // The request model is converted to the persistence model before saving. Create and
            // Update build the same mapper, so a mapping change here must be mirrored in Update.
            var mapper = AutoMapperUtils.GetIgnoreNullMapper<SubscriptionFeeLogsRequestModel, SubscriptionFeeLogsModel>();
            var mappedRequest = mapper.Map<SubscriptionFeeLogsRequestModel, SubscriptionFeeLogsModel>(requestModel);
            // No Id is assigned here, so whatever Id the mapped request carries reaches SaveAsync
            // unchanged. The acting user's id is passed along with the record.
            var result = await _service.SaveAsync(applicationId ?? actor.ApplicationId, mappedRequest, actor.UserId);
            return result;
        });

        return response;
    }

    /// <summary>
    ///     Updates an existing subscription fee log record using the supplied request payload.
    /// </summary>
    /// <param name="id">The identifier of the subscription fee log being updated.</param>
    /// <param name="requestModel">
    ///     The subscription fee log request model that contains the data to persist.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult" /> containing the updated subscription fee log when the operation
    ///     succeeds; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee log was updated successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpPut("{id:guid}")]
    [ProducesResponseType(typeof(ResponseUpdate), 200)]
    public async Task<IActionResult> Update(Guid id, [FromBody] SubscriptionFeeLogsRequestModel requestModel)
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            var mapper = AutoMapperUtils.GetIgnoreNullMapper<SubscriptionFeeLogsRequestModel, SubscriptionFeeLogsModel>();
            var mappedRequest = mapper.Map<SubscriptionFeeLogsRequestModel, SubscriptionFeeLogsModel>(requestModel);
            // The route id is assigned after mapping, so it replaces any Id the mapper copied from
            // the body and the record that is saved is always the one named in the URL.
            mappedRequest.Id = id;
            // The same SaveAsync used by Create handles the update. The applicationId fallback and
            // the acting user's id are passed the same way.
            var result = await _service.SaveAsync(applicationId ?? actor.ApplicationId, mappedRequest, actor.UserId);
            return result;
        });

        return response;
    }
}
