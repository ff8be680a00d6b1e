/*
 * Persisted record pairing a number with an optional description; both may be null.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.ZalroLio.Entities.ContractCategory;

/// <summary>An Inmarsat Mobile Number.</summary>
public class IMNEntity : BaseEntity
{
    public string? Number { get; set; }

    public string? Description { get; set; }
}
