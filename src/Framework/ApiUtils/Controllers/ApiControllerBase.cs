/*
 * Gives API controllers one wrapper that turns a service call into an HTTP answer. ExecuteFunction
 * reads the caller through the injected request helper and passes it, with the optional
 * application id, to the function. It then shapes the result into a body, or the exception into a
 * status through Error, so failure bodies share the Code and Message shape of a success.
 */
using System.Text.Json;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Business;
using Microsoft.AspNetCore.Mvc;

namespace GALREVAN.Framework.ApiUtils.Controllers;

public abstract class ApiControllerBase : ControllerBase
{
    private readonly IHttpRequestHelper _httpRequestHelper;
    private readonly ILogger<ApiControllerBase> _logger;

    protected ApiControllerBase(IHttpRequestHelper httpRequestHelper, ILogger<ApiControllerBase> logger)
    {
        _httpRequestHelper = httpRequestHelper;
        _logger = logger;
    }

    /// <summary>
    ///     Runs <paramref name="function" /> for the caller and answers its result, or the status that its exception
    ///     stands for: 400 for bad input, 404 for an unknown row, 503 for a host that failed, 500 for anything else.
    /// </summary>
    protected async Task<IActionResult> ExecuteFunction<T>(Func<RequestUser, Guid?, Task<T>> function)
    {
        var actor = _httpRequestHelper.GetRequestUser(Request);
        // Checked before the try, so a request without a caller never reaches the function or the
        // logger.
        if (actor == null)
        {
            return Error(StatusCodes.Status401Unauthorized, "The request names no valid user.");
        }

        try
        {
            var result = await function(actor, _httpRequestHelper.GetApplicationId(Request));
            // Order matters: a ready IActionResult passes through, a Response subtype such as
            // ResponseUpdate is sent as it is rather than nested, and any other value becomes Data
            // of a ResponseObject.
            return result switch
            {
                IActionResult actionResult => actionResult,
                Response response => Ok(response),
                _ => Ok(new ResponseObject<T> { Data = result })
            };
        }
        catch (Exception ex) when (ex is ArgumentException or JsonException)
        {
            return Error(StatusCodes.Status400BadRequest, ex.Message);
        }
        catch (KeyNotFoundException ex)
        {
            return Error(StatusCodes.Status404NotFound, ex.Message);
        }
        catch (HttpRequestException ex)
        {
            return Error(StatusCodes.Status503ServiceUnavailable, ex.Message);
        }
        catch (Exception ex)
        {
            // Only this fallback branch logs, with the request path.
            _logger.LogError(ex, "Unhandled error in {Path}", Request.Path);
            return Error(StatusCodes.Status500InternalServerError, ex.Message);
        }
    }

    /// <summary>
    /// The body's Code repeats the HTTP status.
    /// </summary>
    private ObjectResult Error(int code, string message)
    {
        return StatusCode(code, new Response { Code = code, Message = message });
    }
}
