// Stand-in for the sign-in service's token: the real program reads the caller from a token that the sign-in
// service issues; here the caller is taken as it is from the headers X-User-Id and X-Application-Id.
using GALREVAN.Framework.Business;

namespace GALREVAN.Framework.ApiUtils.Utils;

public interface IHttpRequestHelper
{
    /// <summary>The caller, or null where the request names no valid one.</summary>
    RequestUser? GetRequestUser(HttpRequest request);

    /// <summary>The optional query value <c>applicationId</c>.</summary>
    Guid? GetApplicationId(HttpRequest request);
}

public class HttpRequestHelper : IHttpRequestHelper
{
    public RequestUser? GetRequestUser(HttpRequest request)
    {
        return Guid.TryParse(request.Headers["X-User-Id"], out var userId)
            && Guid.TryParse(request.Headers["X-Application-Id"], out var applicationId)
            ? new RequestUser { UserId = userId, ApplicationId = applicationId }
            : null;
    }

    public Guid? GetApplicationId(HttpRequest request)
    {
        return Guid.TryParse(request.Query["applicationId"], out var applicationId) ? applicationId : null;
    }
}
