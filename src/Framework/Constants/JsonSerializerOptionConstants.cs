/*
 * Holds shared JSON options with web defaults: camelCase names, case-insensitive reading.
 */
using System.Text.Json;

namespace GALREVAN.Framework.Constants;

public static class JsonSerializerOptionConstants
{
    public static readonly JsonSerializerOptions DefaultOption = new(JsonSerializerDefaults.Web);
}
