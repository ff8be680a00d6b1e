using GALREVAN.Framework.Common;

namespace GALREVAN.ZalroLio.Entities.SubscriptionFeeExtensions;

/// <summary>An extra amount added to a subscription fee from one date to another.</summary>
public class SubscriptionFeeExtensionsEntity : BaseEntity
{
    public string? Name { get; set; }

    public decimal Amount { get; set; }

    public DateTime FromDate { get; set; }

    public DateTime ToDate { get; set; }
}
