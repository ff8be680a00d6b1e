using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Entities.ContractCategory;

namespace GALREVAN.ZalroLio.Entities.Model.ContractCategory;

public class MmsiModel : MmsiEntity
{
}

public class MmsiRequestModel : MmsiModel
{
}

/// <summary>The fields to change; a null field is not sent and stays as it is.</summary>
public class MmsiPatchModel
{
    public Guid Id { get; set; }

    public string? Number { get; set; }

    public string? ShipName { get; set; }
}

public class MmsiQueryModel : PaginationRequest
{
}

public class MmsiResponseModel : MmsiModel
{
}
