using GALREVAN.Framework.Common;

namespace GALREVAN.Framework.ApiUtils.Responses;

public class Response
{
    public int Code { get; set; } = StatusCodes.Status200OK;

    public string Message { get; set; } = "Success";
}

public class ResponseObject<T> : Response
{
    public T? Data { get; set; }
}

public class ResponsePagination<T> : ResponseObject<Pagination<T>>
{
}

/// <summary>The id and name of the row that an update or a delete touched.</summary>
public record ResponseUpdateModel(Guid Id, string? Name);

public class ResponseUpdate : ResponseObject<ResponseUpdateModel>
{
}

public class ResponseDelete : ResponseObject<ResponseUpdateModel>
{
}

public class ResponseDeleteMulti : ResponseObject<List<ResponseUpdateModel>>
{
}
