/*
 * Builds the typed success bodies for updates and deletes, each carrying the touched row's id and,
 * where given, its name; the multi-delete form takes every deleted entity's id and leaves the name
 * null.
 */
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Common;

namespace GALREVAN.Framework.ApiUtils.Utils;

public static class ResponseUtils
{
    public static ResponseUpdate CreateResponseUpdate(Guid id, string? name)
    {
        return new ResponseUpdate { Data = new ResponseUpdateModel(id, name) };
    }

    /// <summary>
    /// Guid.Parse throws FormatException on text that is not a Guid.
    /// </summary>
    public static ResponseDelete CreateResponseDelete(string id)
    {
        return CreateResponseDelete(Guid.Parse(id), null);
    }

    public static ResponseDelete CreateResponseDelete(Guid id, string? name)
    {
        return new ResponseDelete { Data = new ResponseUpdateModel(id, name) };
    }

    public static ResponseDeleteMulti CreateResponseDeleteMulti<T>(List<T> deleted) where T : BaseEntity
    {
        return new ResponseDeleteMulti { Data = deleted.Select(entity => new ResponseUpdateModel(entity.Id, null)).ToList() };
    }
}
