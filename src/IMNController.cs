/*
 * Exposes versioned HTTP endpoints for one IMN resource: lookup by id, paged filtering via query
 * string or body, create, full update, partial patch, and single or bulk delete. Each action
 * passes a lambda to the base class's ExecuteFunction, which supplies the calling actor and an
 * optional application id, and the controller's result is whatever ExecuteFunction returns. The
 * lambda forwards to the injected IIMNService. Every call except FindAsync scopes the work to an
 * application: the supplied application id when it is non-null, otherwise the actor's own
 * ApplicationId.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Framework.ApiUtils.Controllers;
using Microsoft.Extensions.Logging;
using AutoMapper;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.ZalroLio.Business.IMN;
using GALREVAN.ZalroLio.Entities.Model.ContractCategory;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Common;
using System.Text.Json;
using GALREVAN.Framework.Constants;

namespace GALREVAN.ZalroLio.Apis.Controllers;

[ApiVersion("1.0")]
[Route("v{api-version:apiVersion}/imn")]
[ApiController]
public class IMNController : ApiControllerBase
    {
        /// <summary>
        /// Only collaborator used by the actions; every read and write goes through it.
        /// </summary>
        private readonly IIMNService _service;

        public IMNController(IIMNService service, IHttpRequestHelper httpRequestHelper, ILogger<ApiControllerBase> logger) : base(httpRequestHelper, logger)
        {
            _service = service;

        }

        /// <summary>
        /// The guid route constraint means a non-Guid segment never matches this action.
        /// </summary>
        [HttpGet("{id:guid}")]
        [ProducesResponseType(typeof(ResponseObject<IMNResponseModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> FindAsync(Guid id)
        {
            var result = await ExecuteFunction<IMNModel>(async (actor, applicationId) =>
            {
                // No application id or actor is passed here, unlike every other action.
                var response = await _service.FindAsync(id);

                return response;
            });

            return result;
        }

        [HttpGet()]
        [ProducesResponseType(typeof(ResponsePagination<IMNResponseModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetFilterAsync([FromQuery] int page = 1, [FromQuery] int size = 20, [FromQuery] string sort = "", [FromQuery] string filter = "{}")
        {
            var result = await ExecuteFunction<Pagination<IMNModel>>(async (actor, applicationId) =>
            {
                // The filter JSON holds only the criteria; an absent filter defaults to "{}",
                // which gives a query model with its default field values.
                var paginationRequest = JsonSerializer.Deserialize<IMNQueryModel>(filter, JsonSerializerOptionConstants.DefaultOption)!;

                // Query-string paging and sort are written after deserialization, so they override
                // any Sort, PageSize or CurrentPage inside the filter JSON, e.g. filter
                // {"PageSize":50} with size=20 still pages by 20.
                paginationRequest.Sort = sort;
                paginationRequest.PageSize = size;
                paginationRequest.CurrentPage = page;



                // Same service call as GetAllFilterAsync; only the source of the query model
                // differs.
                var response = await _service.GetPageAsync(applicationId ?? actor.ApplicationId, paginationRequest);

                return response;
            });

            return result;
        }

        [HttpPost("filter")]
        [ProducesResponseType(typeof(ResponsePagination<IMNResponseModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAllFilterAsync([FromBody] IMNQueryModel filterObject)
        {
            var result = await ExecuteFunction<Pagination<IMNModel>>(async (actor, applicationId) =>
            {

                // The body model is passed unchanged, so its own paging and sort fields apply, not
                // the query-string defaults.
                var response = await _service.GetPageAsync(applicationId ?? actor.ApplicationId, filterObject);

                return response;
            });

            return result;
        }

        [HttpPost()]
        [ProducesResponseType(typeof(ResponseUpdate), StatusCodes.Status200OK)]
        public async Task<IActionResult> Create([FromBody] IMNRequestModel requestModel)
        {
            var result = await ExecuteFunction<IMNModel>(async (actor, applicationId) =>
            {
                // Create and Update share SaveAsync; here the body's Id is left as sent.
                var response = await _service.SaveAsync(applicationId ?? actor.ApplicationId, requestModel, actor.UserId);

                return response;
            });

            return result;
        }

        [HttpPut("{id:guid}")]
        [ProducesResponseType(typeof(ResponseUpdate), StatusCodes.Status200OK)]
        public async Task<IActionResult> Update(Guid id, [FromBody] IMNRequestModel requestModel)
        {
            var result = await ExecuteFunction<IMNModel>(async (actor, applicationId) =>
            {
                var appId = applicationId ?? actor.ApplicationId;
                // The route id is written over any Id in the body, so the route decides which
                // record is saved.
                requestModel.Id = id;
                var response = await _service.SaveAsync(appId, requestModel, actor.UserId);

                return response;
            });

            return result;
        }

        [HttpPatch("{id:guid}")]
        [ProducesResponseType(typeof(ResponseUpdate), StatusCodes.Status200OK)]
        public async Task<IActionResult> Patch(Guid id, [FromBody] IMNPatchModel requestModel)
        {
            var result = await ExecuteFunction<IMNModel>(async (actor, applicationId) =>
            {
                var appId = applicationId ?? actor.ApplicationId;
                // As in Update, the route id replaces the body's Id before the patch is applied.
                requestModel.Id = id;
                var response = await _service.PatchUpdateAsync(appId, requestModel, actor.UserId);

                return response;
            });

            return result;
        }


        [HttpDelete("{id:guid}")]
        [ProducesResponseType(typeof(ResponseDelete), StatusCodes.Status200OK)]
        public async Task<IActionResult> Delete(Guid id)
        {
            var result = await ExecuteFunction<ResponseDelete>(async (actor, applicationId) =>
            {
                var response = await _service.DeleteAsync(applicationId ?? actor.ApplicationId, id);
                // The service result is reduced to its Id, converted to a string for the delete
                // response.
                return ResponseUtils.CreateResponseDelete(response.Id.ToString());
            });

            return result;
        }

        /// <summary>
        /// POST on a separate path carries the id array in the body, which this overload of Delete
        /// reads.
        /// </summary>
        [HttpPost("delete-many")]
        [ProducesResponseType(typeof(ResponseDeleteMulti), StatusCodes.Status200OK)]
        public async Task<IActionResult> Delete([FromBody] Guid[] deleteIds)
        {
            var result = await ExecuteFunction<ResponseDeleteMulti>(async (actor, applicationId) =>
            {
                var response = await _service.DeleteAsync(applicationId ?? actor.ApplicationId, deleteIds);

                // The service's result is materialised into a list before the multi-delete
                // response is built.
                return ResponseUtils.CreateResponseDeleteMulti(response.ToList());
            });

            return result;
        }
    }
