using GALREVAN.Framework.Common;

namespace GALREVAN.OrderService.Business;

/// <summary>An order as the order service sends it, with its lines.</summary>
public class OrderGroup : BaseEntity
{
    public string? Code { get; set; }

    public DateTime OrderDate { get; set; }

    public string? CustomerCode { get; set; }

    public string? CustomerName { get; set; }

    /// <summary>"AAIC" or "KHQT".</summary>
    public string? CustomerType { get; set; }

    public string? Type { get; set; }

    public List<OrderDetail> Details { get; set; } = new();
}

public class OrderDetail
{
    public Guid Id { get; set; }

    public string? ProductName { get; set; }

    public int Quantity { get; set; }

    public decimal Amount { get; set; }
}
