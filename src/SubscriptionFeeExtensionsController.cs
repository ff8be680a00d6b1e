using System.Text.Json;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Constants;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.ZalroLio.Business.SubscriptionFeeExtensions;
using GALREVAN.ZalroLio.Models.SubscriptionFeeExtensions;

namespace GALREVAN.ZalroLio.Apis.Controllers;

[ApiVersion("1.0")]
[Route("v{api-version:apiVersion}/subscription-fee-extensions")]
[ApiController]
public class SubscriptionFeeExtensionsController : ApiControllerBase
{
    private readonly ISubscriptionFeeExtensionsService _subscriptionFeeExtensionsService;

    public SubscriptionFeeExtensionsController(
        ISubscriptionFeeExtensionsService subscriptionFeeExtensionsService,
        IHttpRequestHelper httpRequestHelper,
        ILogger<ApiControllerBase> logger) : base(httpRequestHelper, logger)
    {
        _subscriptionFeeExtensionsService = subscriptionFeeExtensionsService;
    }

    /// <summary>
    ///     Retrieves the subscription fee extension identified by the provided identifier.
    /// </summary>
    /// <param name="id">
    ///     The unique identifier of the requested subscription fee extension.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult" /> containing the serialized subscription fee extension response when the
    ///     resource exists; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee extension was retrieved successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpGet("{id:guid}")]
    [ProducesResponseType(typeof(ResponseObject<SubscriptionFeeExtensionsResponseModel>), 200)]
    public async Task<IActionResult> FindAsync(Guid id)
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            var result = await _subscriptionFeeExtensionsService.FindAsync(applicationId ?? actor.ApplicationId, id);
            return AutoMapperUtils.AutoMap<SubscriptionFeeExtensionsBaseModel, SubscriptionFeeExtensionsResponseModel>(result);
        });

        return response;
    }

    /// <summary>
    ///     Returns a paginated collection of subscription fee extensions that match the supplied filter query.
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
    ///     type to use is <see cref="SubscriptionFeeExtensionsQueryModel"/>.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult"/> containing the paginated subscription fee extensions response model when the operation
    ///     succeeds; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee extensions were returned successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpGet]
    [ProducesResponseType(typeof(ResponsePagination<SubscriptionFeeExtensionsResponseModel>), 200)]
    public async Task<IActionResult> GetFilterAsync(
        [FromQuery] int page = 1,
        [FromQuery] int size = 20,
        [FromQuery] string sort = "",
        [FromQuery] string filter = "{}")
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            var filterObject = JsonSerializer.Deserialize<SubscriptionFeeExtensionsQueryModel>(
                filter,
                JsonSerializerOptionConstants.DefaultOption) ?? new SubscriptionFeeExtensionsQueryModel();

            filterObject.Sort = sort;
            filterObject.PageSize = size;
            filterObject.CurrentPage = page;

            var result = await _subscriptionFeeExtensionsService.GetPageAsync(applicationId ?? actor.ApplicationId, filterObject);
            return AutoMapperUtils.AutoMap<SubscriptionFeeExtensionsBaseModel, SubscriptionFeeExtensionsResponseModel>(result);
        });

        return response;
    }

    /// <summary>
    ///     Returns a paginated collection of subscription fee extensions using the request body as the filter.
    /// </summary>
    /// <param name="filterObject">
    ///     The filter payload that contains pagination and search information. The handler expects a
    ///     <see cref="SubscriptionFeeExtensionsQueryModel"/>.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult"/> containing the paginated subscription fee extensions response model when the operation
    ///     succeeds; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee extensions were returned successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpPost("filter")]
    [ProducesResponseType(typeof(ResponsePagination<SubscriptionFeeExtensionsResponseModel>), 200)]
    public async Task<IActionResult> GetAllFilterAsync([FromBody] SubscriptionFeeExtensionsQueryModel filterObject)
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            var result = await _subscriptionFeeExtensionsService.GetPageAsync(applicationId ?? actor.ApplicationId, filterObject);
            return AutoMapperUtils.AutoMap<SubscriptionFeeExtensionsBaseModel, SubscriptionFeeExtensionsResponseModel>(result);
        });

        return response;
    }

    /// <summary>
    ///     Creates a new subscription fee extension from the supplied request payload.
    /// </summary>
    /// <param name="requestModel">
    ///     The subscription fee extension request model containing the values to insert.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult" /> containing the created subscription fee extension response when the operation
    ///     succeeds; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee extension was created successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="409">The request conflicts with existing data.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpPost]
    [ProducesResponseType(typeof(ResponseUpdate), 200)]
    public async Task<IActionResult> Create([FromBody] SubscriptionFeeExtensionsRequestModel requestModel)
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            var mapper = AutoMapperUtils.GetIgnoreNullMapper<SubscriptionFeeExtensionsRequestModel, SubscriptionFeeExtensionsBaseModel>();
            var mappedRequest = mapper.Map<SubscriptionFeeExtensionsRequestModel, SubscriptionFeeExtensionsBaseModel>(requestModel);

            var result = await _subscriptionFeeExtensionsService.SaveAsync(
                applicationId ?? actor.ApplicationId,
                mappedRequest,
                actor);

            return ResponseUtils.CreateResponseUpdate(result.Id, result.Name);
        });

        return response;
    }

    /// <summary>
    ///     Updates an existing subscription fee extension using the provided identifier.
    /// </summary>
    /// <param name="id">The unique identifier of the subscription fee extension to update.</param>
    /// <param name="requestModel">
    ///     The subscription fee extension request model containing the values to persist.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult" /> containing the updated subscription fee extension response when the operation
    ///     succeeds; otherwise, an error result.
    /// </returns>
    /// <response code="200">The subscription fee extension was updated successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="409">The request conflicts with existing data.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpPut("{id:guid}")]
    [ProducesResponseType(typeof(ResponseUpdate), 200)]
    public async Task<IActionResult> Update(Guid id, [FromBody] SubscriptionFeeExtensionsRequestModel requestModel)
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            var mapper = AutoMapperUtils.GetIgnoreNullMapper<SubscriptionFeeExtensionsRequestModel, SubscriptionFeeExtensionsBaseModel>();
            var mappedRequest = mapper.Map<SubscriptionFeeExtensionsRequestModel, SubscriptionFeeExtensionsBaseModel>(requestModel);
            mappedRequest.Id = id;

            var result = await _subscriptionFeeExtensionsService.SaveAsync(
                applicationId ?? actor.ApplicationId,
                mappedRequest,
                actor);

            return ResponseUtils.CreateResponseUpdate(result.Id, result.Name);
        });

        return response;
    }

    /// <summary>
    ///     Removes the subscription fee extension identified by the provided identifier.
    /// </summary>
    /// <param name="id">The unique identifier of the subscription fee extension to delete.</param>
    /// <returns>
    ///     An <see cref="IActionResult" /> containing the deletion response when the operation succeeds; otherwise, an error
    ///     result.
    /// </returns>
    /// <response code="200">The subscription fee extension was deleted successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="404">The subscription fee extension identified by the provided value could not be found.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpDelete("{id:guid}")]
    [ProducesResponseType(typeof(ResponseDelete), 200)]
    public async Task<IActionResult> Delete(Guid id)
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            var result = await _subscriptionFeeExtensionsService.DeleteAsync(applicationId ?? actor.ApplicationId, id);
            return ResponseUtils.CreateResponseDelete(result.Id, result.Name);
        });

        return response;
    }

    /// <summary>
    ///     Removes multiple subscription fee extension records in a single operation.
    /// </summary>
    /// <param name="deleteIds">
    ///     An array containing the identifiers of the subscription fee extension records that should be removed.
    /// </param>
    /// <returns>
    ///     An <see cref="IActionResult" /> containing the bulk deletion response when the operation succeeds; otherwise, an
    ///     error result.
    /// </returns>
    /// <response code="200">The subscription fee extension records were deleted successfully.</response>
    /// <response code="400">The request was invalid or the user provided incorrect data.</response>
    /// <response code="401">The request was not authenticated.</response>
    /// <response code="403">The authenticated user does not have permission to perform the operation.</response>
    /// <response code="404">One or more subscription fee extensions identified by the provided values could not be found.</response>
    /// <response code="500">An unhandled server error occurred.</response>
    /// <response code="503">A downstream dependency was unavailable.</response>
    [HttpPost("delete-many")]
    [ProducesResponseType(typeof(ResponseDeleteMulti), 200)]
    public async Task<IActionResult> DeleteMany([FromBody] Guid[] deleteIds)
    {
        var response = await ExecuteFunction(async (actor, applicationId) =>
        {
            if (deleteIds == null || deleteIds.Length == 0)
            {
                throw new ArgumentException("deleteIds payload must contain at least one identifier.");
            }

            var result = await _subscriptionFeeExtensionsService.DeleteManyAsync(
                applicationId ?? actor.ApplicationId,
                deleteIds,
                actor);

            return ResponseUtils.CreateResponseDeleteMulti<SubscriptionFeeExtensionsBaseModel>(result.ToList());
        });

        return response;
    }
}
