/*
 * Serves subscription fee extension rows through the CRUD base. It scopes lookups by application
 * and adapts save and bulk delete to take the calling RequestUser. Text search matches on Name
 * only.
 */
using System.Linq.Expressions;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Entities;
using GALREVAN.ZalroLio.Entities.SubscriptionFeeExtensions;
using GALREVAN.ZalroLio.Models.SubscriptionFeeExtensions;

namespace GALREVAN.ZalroLio.Business.SubscriptionFeeExtensions;

public interface ISubscriptionFeeExtensionsService
{
    /// <summary>
    /// This lookup resolves through the base overload that matches both application and id, so
    /// another application's row gives KeyNotFoundException.
    /// </summary>
    Task<SubscriptionFeeExtensionsBaseModel> FindAsync(Guid applicationId, Guid id);

    Task<Pagination<SubscriptionFeeExtensionsBaseModel>> GetPageAsync(Guid applicationId, SubscriptionFeeExtensionsQueryModel query);

    Task<SubscriptionFeeExtensionsBaseModel> SaveAsync(Guid applicationId, SubscriptionFeeExtensionsEntity model, RequestUser actor);

    Task<SubscriptionFeeExtensionsBaseModel> DeleteAsync(Guid applicationId, Guid id);

    Task<List<SubscriptionFeeExtensionsBaseModel>> DeleteManyAsync(Guid applicationId, Guid[] ids, RequestUser actor);
}

public class SubscriptionFeeExtensionsService
    : BaseCrudService<SubscriptionFeeExtensionsEntity, SubscriptionFeeExtensionsBaseModel, SubscriptionFeeExtensionsQueryModel>,
        ISubscriptionFeeExtensionsService
{
    public SubscriptionFeeExtensionsService(ZalroLioDbContext dbContext) : base(dbContext)
    {
    }

    public Task<SubscriptionFeeExtensionsBaseModel> SaveAsync(Guid applicationId, SubscriptionFeeExtensionsEntity model, RequestUser actor)
    {
        // Only the caller's UserId reaches the base, where it stamps the creator on insert and the
        // last modifier on every save.
        return base.SaveAsync(applicationId, model, actor.UserId);
    }

    public Task<List<SubscriptionFeeExtensionsBaseModel>> DeleteManyAsync(Guid applicationId, Guid[] ids, RequestUser actor)
    {
        // Forwards to the base bulk delete: ids not found under the application are skipped, and
        // the deleted rows come back as models.
        return DeleteAsync(applicationId, ids);
    }

    protected override Expression<Func<SubscriptionFeeExtensionsEntity, bool>> SearchClause(string fullTextSearch)
    {
        // Only Name is searched; a row with a null Name does not match.
        return e => e.Name!.Contains(fullTextSearch);
    }
}
