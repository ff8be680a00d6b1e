/*
 * Request and response models inherit the fee log entity's fields unchanged; the query model
 * carries only paging fields from PaginationRequest.
 */
using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Entities.Logs;

namespace GALREVAN.ZalroLio.Entities.Model.Logs;

public class SubscriptionFeeLogsModel : SubscriptionFeeLogsEntity
{
}

public class SubscriptionFeeLogsRequestModel : SubscriptionFeeLogsModel
{
}

public class SubscriptionFeeLogsResponseModel : SubscriptionFeeLogsModel
{
}

public class SubscriptionFeeLogsQueryModel : PaginationRequest
{
}
