/*
 * Logs an action taken on a subscription, found by its code, with details in Content.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.ZalroLio.Entities.Logs;

public class SubscriptionLogsEntity : BaseEntity
{
    public string? SubscriptionCode { get; set; }

    public string? Action { get; set; }

    public string? Content { get; set; }
}
