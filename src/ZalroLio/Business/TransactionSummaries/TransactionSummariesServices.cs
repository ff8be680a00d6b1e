/*
 * Rebuilds the summary for one stored order. It loads the order with its lines under the
 * application, removes that order's earlier summary, and saves a new one with customer fields and
 * totals that the report option service later reads.
 */
using GALREVAN.ZalroLio.Entities;
using GALREVAN.ZalroLio.Entities.TransactionSummaries;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.ZalroLio.Business.TransactionSummaries;

public interface ITransactionSummariesServices
{
    Task<TransactionSummaryEntity> GenerateReportByOrderAsync(Guid applicationId, Guid orderId, Guid userId);
}

public class TransactionSummariesServices : ITransactionSummariesServices
{
    private readonly ZalroLioDbContext _dbContext;

    public TransactionSummariesServices(ZalroLioDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>Sums the stored order's details into its summary, stored in place of that order's earlier one.</summary>
    public async Task<TransactionSummaryEntity> GenerateReportByOrderAsync(Guid applicationId, Guid orderId, Guid userId)
    {
        // Details must be included, or the sums below would see an empty list.
        var order = await _dbContext.OrderGroups.Include(orderGroup => orderGroup.Details)
            .FirstOrDefaultAsync(orderGroup => orderGroup.Id == orderId && orderGroup.ApplicationId == applicationId)
            ?? throw new KeyNotFoundException($"Order {orderId} was not found.");
        // ExecuteDeleteAsync deletes in the database at once, apart from the change tracker and
        // before the new row is added.
        await _dbContext.TransactionSummaries.Where(summary => summary.OrderId == orderId).ExecuteDeleteAsync();

        // Month keeps only year and month, so an order on day 17 of month 3 files under day 1 of
        // month 3; an order with no lines gets totals of 0.
        var summary = new TransactionSummaryEntity
        {
            ApplicationId = applicationId,
            CreatedByUserId = userId,
            CreatedOnDate = DateTime.Now,
            OrderId = order.Id,
            Month = new DateTime(order.OrderDate.Year, order.OrderDate.Month, 1),
            CustomerCode = order.CustomerCode,
            CustomerName = order.CustomerName,
            CustomerType = order.CustomerType,
            TotalQuantity = order.Details.Sum(detail => detail.Quantity),
            TotalAmount = order.Details.Sum(detail => detail.Amount)
        };
        _dbContext.TransactionSummaries.Add(summary);
        await _dbContext.SaveChangesAsync();
        return summary;
    }
}
