/*
 * Exposes subscription log rows for reading, paging, unpaged listing and saving through the CRUD
 * base, with no patch or delete in its interface.
 */
using System.Linq.Expressions;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Entities;
using GALREVAN.ZalroLio.Entities.Logs;
using GALREVAN.ZalroLio.Entities.Model.Logs;

namespace GALREVAN.ZalroLio.Business.SubscriptionLog;

public interface ISubscriptionLogsService
{
    Task<SubscriptionLogsModel> FindAsync(Guid id);

    Task<Pagination<SubscriptionLogsModel>> GetPageAsync(Guid applicationId, SubscriptionLogsQueryModel query);

    Task<List<SubscriptionLogsModel>> ListAllAsync(Guid applicationId, SubscriptionLogsQueryModel query);

    Task<SubscriptionLogsModel> SaveAsync(Guid applicationId, SubscriptionLogsEntity model, Guid userId);
}

public class SubscriptionLogsService
    : BaseCrudService<SubscriptionLogsEntity, SubscriptionLogsModel, SubscriptionLogsQueryModel>, ISubscriptionLogsService
{
    /// <summary>
    /// All data access is inherited, so the constructor only passes the context on.
    /// </summary>
    public SubscriptionLogsService(ZalroLioDbContext dbContext) : base(dbContext)
    {
    }

    protected override Expression<Func<SubscriptionLogsEntity, bool>> SearchClause(string fullTextSearch)
    {
        // The text is matched against SubscriptionCode, Action and Content, and a hit in any one
        // of them selects the row.
        return e => e.SubscriptionCode!.Contains(fullTextSearch) || e.Action!.Contains(fullTextSearch) || e.Content!.Contains(fullTextSearch);
    }
}
