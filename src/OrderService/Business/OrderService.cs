/*
 * Replaces the stored copies of order groups under one application. In one transaction it deletes
 * the rows with the same ids under that application, stamps each group with the application, the
 * actor and the local time, and inserts the groups with their details.
 */
using GALREVAN.Framework.Business;
using GALREVAN.ZalroLio.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.OrderService.Business;

public interface IOrderService
{
    Task SaveOrderDetailAsync(Guid applicationId, List<OrderGroup> orderGroups, RequestUser actor);
}

public class OrderService : IOrderService
{
    private readonly ZalroLioDbContext _dbContext;

    public OrderService(ZalroLioDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>Stores each group and its details under the application; a group stored before (same Id) under it is replaced.</summary>
    public async Task SaveOrderDetailAsync(Guid applicationId, List<OrderGroup> orderGroups, RequestUser actor)
    {
        var ids = orderGroups.Select(orderGroup => orderGroup.Id).ToList();
        await using var transaction = await _dbContext.Database.BeginTransactionAsync();
        // ExecuteDeleteAsync runs at once, not at SaveChangesAsync, so only the transaction undoes
        // it if the insert fails. A group whose Id is stored under another application is not
        // deleted, so its insert is then expected to fail, as OrderTests checks.
        await _dbContext.OrderGroups.Where(orderGroup => orderGroup.ApplicationId == applicationId && ids.Contains(orderGroup.Id)).ExecuteDeleteAsync();
        foreach (var orderGroup in orderGroups)
        {
            orderGroup.ApplicationId = applicationId;
            orderGroup.CreatedByUserId = actor.UserId;
            orderGroup.CreatedOnDate = DateTime.Now;
        }

        _dbContext.OrderGroups.AddRange(orderGroups);
        await _dbContext.SaveChangesAsync();
        await transaction.CommitAsync();
    }
}
