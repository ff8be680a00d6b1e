using GALREVAN.Framework.Common;

namespace GALREVAN.ZalroLio.Entities.ContractCategory;

/// <summary>A Maritime Mobile Service Identity and the ship that holds it.</summary>
public class MmsiEntity : BaseEntity
{
    public string? Number { get; set; }

    public string? ShipName { get; set; }
}
