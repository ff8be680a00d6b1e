using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Entities.ContractCategory;

namespace GALREVAN.ZalroLio.Entities.Model.ContractCategory;

public class IMNModel : IMNEntity
{
}

public class IMNRequestModel : IMNModel
{
}

/// <summary>The fields to change; a null field is not sent and stays as it is.</summary>
public class IMNPatchModel
{
    public Guid Id { get; set; }

    public string? Number { get; set; }

    public string? Description { get; set; }
}

public class IMNQueryModel : PaginationRequest
{
}

public class IMNResponseModel : IMNModel
{
}
