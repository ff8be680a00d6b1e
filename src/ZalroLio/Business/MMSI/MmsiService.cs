/*
 * Serves Mmsi rows through the shared CRUD base; its own code adds only the patch entry point and
 * the search predicate.
 */
using System.Linq.Expressions;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.ZalroLio.Entities;
using GALREVAN.ZalroLio.Entities.ContractCategory;
using GALREVAN.ZalroLio.Entities.Model.ContractCategory;

namespace GALREVAN.ZalroLio.Business.MMSI;

public interface IMmsiService
{
    Task<MmsiModel> FindAsync(Guid id);

    Task<Pagination<MmsiModel>> GetPageAsync(Guid applicationId, MmsiQueryModel query);

    Task<MmsiModel> SaveAsync(Guid applicationId, MmsiEntity model, Guid userId);

    Task<MmsiModel> PatchUpdateAsync(Guid applicationId, MmsiPatchModel model, Guid userId);

    Task<MmsiModel> DeleteAsync(Guid applicationId, Guid id);

    Task<List<MmsiModel>> DeleteAsync(Guid applicationId, Guid[] ids);
}

public class MmsiService : BaseCrudService<MmsiEntity, MmsiModel, MmsiQueryModel>, IMmsiService
{
    public MmsiService(ZalroLioDbContext dbContext) : base(dbContext)
    {
    }

    public Task<MmsiModel> PatchUpdateAsync(Guid applicationId, MmsiPatchModel model, Guid userId)
    {
        // The patch model carries the target id. Only its non-null members overwrite the stored
        // row, and the last-change stamps are set by the base.
        return PatchAsync(applicationId, model.Id, model, userId);
    }

    protected override Expression<Func<MmsiEntity, bool>> SearchClause(string fullTextSearch)
    {
        // A row matches when Number or ShipName contains the text; an empty FullTextSearch skips
        // this predicate entirely.
        return e => e.Number!.Contains(fullTextSearch) || e.ShipName!.Contains(fullTextSearch);
    }
}
