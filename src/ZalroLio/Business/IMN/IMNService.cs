/*
 * Serves IMN rows through the shared CRUD base, adding only a patch entry point and a text search
 * over Number and Description.
 */
using System.Linq.Expressions;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Entities;
using GALREVAN.ZalroLio.Entities.ContractCategory;
using GALREVAN.ZalroLio.Entities.Model.ContractCategory;

namespace GALREVAN.ZalroLio.Business.IMN;

public interface IIMNService
{
    Task<IMNModel> FindAsync(Guid id);

    Task<Pagination<IMNModel>> GetPageAsync(Guid applicationId, IMNQueryModel query);

    Task<IMNModel> SaveAsync(Guid applicationId, IMNEntity model, Guid userId);

    Task<IMNModel> PatchUpdateAsync(Guid applicationId, IMNPatchModel model, Guid userId);

    Task<IMNModel> DeleteAsync(Guid applicationId, Guid id);

    Task<List<IMNModel>> DeleteAsync(Guid applicationId, Guid[] ids);
}

public class IMNService : BaseCrudService<IMNEntity, IMNModel, IMNQueryModel>, IIMNService
{
    public IMNService(ZalroLioDbContext dbContext) : base(dbContext)
    {
    }

    public Task<IMNModel> PatchUpdateAsync(Guid applicationId, IMNPatchModel model, Guid userId)
    {
        // The row id comes from the patch model itself, and its null members leave the stored
        // fields unchanged.
        return PatchAsync(applicationId, model.Id, model, userId);
    }

    protected override Expression<Func<IMNEntity, bool>> SearchClause(string fullTextSearch)
    {
        // A row matches when either field contains the text; Filter applies this only when
        // FullTextSearch is non-empty.
        return e => e.Number!.Contains(fullTextSearch) || e.Description!.Contains(fullTextSearch);
    }
}
