namespace GALREVAN.Framework.Common;

public class Pagination<T>
{
    public List<T> Content { get; set; } = new();

    public int CurrentPage { get; set; }

    public int PageSize { get; set; }

    public int TotalRecords { get; set; }

    public int TotalPages { get; set; }
}

public class PaginationRequest
{
    public int CurrentPage { get; set; } = 1;

    public int PageSize { get; set; } = 20;

    /// <summary>A comma list of fields, each prefixed with <c>-</c> for descending, e.g. <c>-name,number</c>; empty: newest first.</summary>
    public string? Sort { get; set; }

    public string? FullTextSearch { get; set; }
}
