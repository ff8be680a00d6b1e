/*
 * Logs an amount for a subscription, keyed by its code, with free-text content.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.ZalroLio.Entities.Logs;

public class SubscriptionFeeLogsEntity : BaseEntity
{
    public string? SubscriptionCode { get; set; }

    public decimal Amount { get; set; }

    public string? Content { get; set; }
}
