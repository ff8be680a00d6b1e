/*
 * Exposes create, read, update, patch and delete for MMSI records as versioned HTTP endpoints, and
 * each action hands its work to IMmsiService inside the base controller's ExecuteFunction. That
 * lambda receives the calling user and an optional application id. Every action except FindAsync
 * scopes its service call to that application id, falling back to the user's own ApplicationId
 * when none is given. Listing is offered twice, as a GET with a JSON filter in the query string
 * and as a POST with the filter in the body, and both reach GetPageAsync. Update and Patch copy
 * the route id into the body model before saving.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Business.MMSI;
using GALREVAN.ZalroLio.Entities.Model.ContractCategory;
using System.Text.Json;
using static GALREVAN.Framework.Constants.JsonSerializerOptionConstants;

namespace GALREVAN.ZalroLio.Apis.Controllers
{
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/mmsi")]
    [ApiController]
    public class MmsiController : ApiControllerBase
    {
        /// <summary>
        /// Single service dependency that every action in this controller delegates to.
        /// </summary>
        private readonly IMmsiService _service;

        public MmsiController(
            IMmsiService service,
            IHttpRequestHelper httpRequestHelper,
            ILogger<ApiControllerBase> logger
            ) : base(httpRequestHelper, logger)
        {
            _service = service;
        }

        [HttpGet("{id:guid}")]
        [ProducesResponseType(typeof(ResponseObject<MmsiResponseModel>), 200)]
        public async Task<IActionResult> FindAsync([FromRoute] Guid id)
        {
            // Only the record id is passed here, so no application scoping is applied at this
            // layer, unlike the other actions.
            var response = await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                var result = await _service.FindAsync(id);
                return result;
            });
            return response;
        }

        [HttpGet]
        [ProducesResponseType(typeof(ResponsePagination<MmsiResponseModel>), 200)]
        public async Task<IActionResult> GetFilterAsync(
            [FromQuery] int page = 1,
            [FromQuery] int size = 20,
            [FromQuery] string sort = "",
            [FromQuery] string filter = "{}"
        ) 
        { 
            var response = await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                // The filter arrives as JSON text in the query string, and the default "{}" yields
                // an empty query model. Malformed JSON makes Deserialize throw inside the lambda.
                var filterObject = JsonSerializer.Deserialize<MmsiQueryModel>(filter, DefaultOption);
                // The separate sort, size and page parameters always overwrite whatever the JSON
                // set for these properties. For example, ?page=3&size=50 gives CurrentPage 3 and
                // PageSize 50 even if the filter JSON holds other values. Neither value is
                // range-checked here.
                filterObject.Sort = sort;
                filterObject.PageSize = size;
                filterObject.CurrentPage = page;
                // An explicit applicationId takes precedence; otherwise the caller's own
                // ApplicationId scopes the query.
                var result = await _service.GetPageAsync(applicationId ?? actor.ApplicationId, filterObject);
                return result;
            });
            return response;
        }

        [HttpPost("filter")]
        [ProducesResponseType(typeof(ResponsePagination<MmsiResponseModel>), 200)]
        public async Task<IActionResult> GetAllFilterAsync(
            [FromBody] MmsiQueryModel filterObject
        )
        {
            var response = await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                // Paging and sorting come entirely from the posted body, with no query parameters
                // overriding them.
                var result = await _service.GetPageAsync(applicationId ?? actor.ApplicationId, filterObject);
                return result;
            });
            return response;
        }

        [HttpPost]
        [ProducesResponseType(typeof(ResponseUpdate), 200)]
        public async Task<IActionResult> Create(
            [FromBody] MmsiRequestModel requestModel
        )
        {
            var response = await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                // Create sends the body exactly as posted, including any Id it carries, through
                // the same SaveAsync that Update uses.
                var result = await _service.SaveAsync(applicationId ?? actor.ApplicationId, requestModel, actor.UserId);
                return result;
            });

            return response;
        }

        [HttpPut("{id:guid}")]
        [ProducesResponseType(typeof(ResponseUpdate), 200)]
        public async Task<IActionResult> Update(
            [FromRoute] Guid id,
            [FromBody] MmsiRequestModel requestModel
        )
        {
            var response = await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                var appId = applicationId ?? actor.ApplicationId;
                // The route id overwrites any Id in the body, so the record saved is always the
                // one addressed by the URL.
                requestModel.Id = id;
                var result = await _service.SaveAsync(appId, requestModel, actor.UserId);
                return result;
            });
            return response;
        }

        [HttpPatch("{id:guid}")]
        [ProducesResponseType(typeof(ResponseUpdate), 200)]
        public async Task<IActionResult> Patch(
            [FromRoute] Guid id,
            [FromBody] MmsiPatchModel requestModel
        )
        {
            var response = await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                var appId = applicationId ?? actor.ApplicationId;
                // As in Update, the route id wins over the body, and only the fields of
                // MmsiPatchModel are handed to PatchUpdateAsync.
                requestModel.Id = id;
                var result = await _service.PatchUpdateAsync(appId, requestModel, actor.UserId);
                return result;
            });
            return response;
        }

        [HttpDelete("{id:guid}")]
        [ProducesResponseType(typeof(ResponseDelete), 200)]
        public async Task<IActionResult> Delete([FromRoute] Guid id)
        {
            var response = await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                var result = await _service.DeleteAsync(applicationId ?? actor.ApplicationId, id);
                // The delete response carries the deleted record's Guid as text, taken from the
                // service result rather than from the route.
                return ResponseUtils.CreateResponseDelete(result.Id.ToString());
            });
            return response;
        }

        [HttpPost("delete-many")]
        [ProducesResponseType(typeof(ResponseDeleteMulti), 200)]
        public async Task<IActionResult> Delete(
            [FromBody] Guid[] deleteIds
        )
        {
            // Bulk variant of Delete, reached through POST delete-many with the ids in the body
            // and scoped to the same resolved application id.
            var response = await ExecuteFunction(async (RequestUser actor, Guid? applicationId) =>
            {
                var result = await _service.DeleteAsync(applicationId ?? actor.ApplicationId, deleteIds);
                // The service result is materialised with ToList before being wrapped in the
                // multi-delete response.
                return ResponseUtils.CreateResponseDeleteMulti(result.ToList());
            });
            return response;
        }
    }
}
