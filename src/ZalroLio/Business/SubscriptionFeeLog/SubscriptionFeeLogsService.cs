/*
 * Exposes subscription fee log rows for reading, paging, full listing and saving through the CRUD
 * base; its interface offers no patch or delete.
 */
using System.Linq.Expressions;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Entities;
using GALREVAN.ZalroLio.Entities.Logs;
using GALREVAN.ZalroLio.Entities.Model.Logs;

namespace GALREVAN.ZalroLio.Business.SubscriptionFeeLog;

public interface ISubscriptionFeeLogsService
{
    Task<SubscriptionFeeLogsModel> FindAsync(Guid id);

    Task<Pagination<SubscriptionFeeLogsModel>> GetPageAsync(Guid applicationId, SubscriptionFeeLogsQueryModel query);

    Task<List<SubscriptionFeeLogsModel>> ListAllAsync(Guid applicationId, SubscriptionFeeLogsQueryModel query);

    Task<SubscriptionFeeLogsModel> SaveAsync(Guid applicationId, SubscriptionFeeLogsEntity model, Guid userId);
}

public class SubscriptionFeeLogsService
    : BaseCrudService<SubscriptionFeeLogsEntity, SubscriptionFeeLogsModel, SubscriptionFeeLogsQueryModel>, ISubscriptionFeeLogsService
{
    /// <summary>
    /// The context arrives as ZalroLioDbContext and is handed to the base, which works on it as a
    /// plain DbContext.
    /// </summary>
    public SubscriptionFeeLogsService(ZalroLioDbContext dbContext) : base(dbContext)
    {
    }

    protected override Expression<Func<SubscriptionFeeLogsEntity, bool>> SearchClause(string fullTextSearch)
    {
        // A row matches when SubscriptionCode or Content contains the text; ListAllAsync applies
        // the same filter and sort without paging.
        return e => e.SubscriptionCode!.Contains(fullTextSearch) || e.Content!.Contains(fullTextSearch);
    }
}
