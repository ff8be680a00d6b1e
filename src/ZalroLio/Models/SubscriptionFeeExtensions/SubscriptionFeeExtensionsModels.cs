/*
 * Request and response models reuse the fee extension entity's name, amount and date range through
 * inheritance; the query model carries only PaginationRequest's paging fields.
 */
using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Entities.SubscriptionFeeExtensions;

namespace GALREVAN.ZalroLio.Models.SubscriptionFeeExtensions;

public class SubscriptionFeeExtensionsBaseModel : SubscriptionFeeExtensionsEntity
{
}

public class SubscriptionFeeExtensionsRequestModel : SubscriptionFeeExtensionsBaseModel
{
}

public class SubscriptionFeeExtensionsResponseModel : SubscriptionFeeExtensionsBaseModel
{
}

public class SubscriptionFeeExtensionsQueryModel : PaginationRequest
{
}
