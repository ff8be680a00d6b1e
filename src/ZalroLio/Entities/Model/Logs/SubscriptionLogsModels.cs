/*
 * Request and response models reuse the subscription log entity's fields through inheritance; the
 * query model holds only PaginationRequest's paging fields.
 */
using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Entities.Logs;

namespace GALREVAN.ZalroLio.Entities.Model.Logs;

public class SubscriptionLogsModel : SubscriptionLogsEntity
{
}

public class SubscriptionLogsRequestModel : SubscriptionLogsModel
{
}

public class SubscriptionLogsResponseModel : SubscriptionLogsModel
{
}

public class SubscriptionLogsQueryModel : PaginationRequest
{
}
