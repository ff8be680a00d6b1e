using GALREVAN.Framework.Common;

namespace GALREVAN.ZalroLio.Entities.TransactionSummaries;

/// <summary>The totals of one order, by the month it was ordered in; the billing reports read these.</summary>
public class TransactionSummaryEntity : BaseEntity
{
    public Guid OrderId { get; set; }

    /// <summary>The first day of the order's month.</summary>
    public DateTime Month { get; set; }

    public string? CustomerCode { get; set; }

    public string? CustomerName { get; set; }

    public string? CustomerType { get; set; }

    public int TotalQuantity { get; set; }

    public decimal TotalAmount { get; set; }
}
