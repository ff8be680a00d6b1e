/*
 * Supplies shared create, read, page, list, patch and delete logic over one entity set of an
 * Entity Framework context, and returns each row as the model type through AutoMapperUtils.
 * Subclasses provide only the search predicate. Filter combines it with the application scope and
 * the sort, and both GetPageAsync and ListAllAsync run on that query. Scoped lookups go through
 * GetEntityAsync, whose exception the controller base turns into a 404, and every write saves at
 * once.
 */
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using GALREVAN.Framework.Common;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Framework.Business;

/// <summary>
///     The CRUD that the resources share. A row belongs to the application it was saved under: pages, lists, updates
///     and deletes see that application's rows only. An unknown row throws <see cref="KeyNotFoundException" />.
/// </summary>
public abstract class BaseCrudService<TEntity, TModel, TQuery>
    where TEntity : BaseEntity, new()
    where TModel : TEntity
    where TQuery : PaginationRequest
{
    private readonly DbContext _dbContext;

    protected BaseCrudService(DbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>The rows whose own fields match the query's FullTextSearch.</summary>
    protected abstract Expression<Func<TEntity, bool>> SearchClause(string fullTextSearch);

    public async Task<TModel> FindAsync(Guid id)
    {
        var entity = await _dbContext.Set<TEntity>().FindAsync(id) ?? throw NotFound(id);
        return ToModel(entity);
    }

    public async Task<TModel> FindAsync(Guid applicationId, Guid id)
    {
        return ToModel(await GetEntityAsync(applicationId, id));
    }

    public async Task<Pagination<TModel>> GetPageAsync(Guid applicationId, TQuery query)
    {
        var rows = Filter(applicationId, query);
        // The count runs on the filtered query before paging, so TotalRecords covers all matching
        // rows.
        var totalRecords = await rows.CountAsync();
        // CurrentPage counts from 1: page 3 with size 20 skips 40 rows and takes the next 20.
        var content = await rows.Skip((query.CurrentPage - 1) * query.PageSize).Take(query.PageSize).ToListAsync();
        // TotalPages rounds up by integer division: 45 rows at 20 a page give (45 + 19) / 20 = 3.
        return new Pagination<TModel>
        {
            Content = content.Select(ToModel).ToList(),
            CurrentPage = query.CurrentPage,
            PageSize = query.PageSize,
            TotalRecords = totalRecords,
            TotalPages = (totalRecords + query.PageSize - 1) / query.PageSize
        };
    }

    public async Task<List<TModel>> ListAllAsync(Guid applicationId, TQuery query)
    {
        return (await Filter(applicationId, query).ToListAsync()).Select(ToModel).ToList();
    }

    /// <summary>Creates the row where the model has no Id; else updates every field of that row.</summary>
    public async Task<TModel> SaveAsync(Guid applicationId, TEntity model, Guid userId)
    {
        // An empty Id means a new row, so a tracked entity is added with the creator and the
        // creation time. Any other Id must exist under this application, or KeyNotFoundException
        // follows.
        var entity = model.Id == Guid.Empty
            ? _dbContext.Add(new TEntity { CreatedByUserId = userId, CreatedOnDate = DateTime.Now }).Entity
            : await GetEntityAsync(applicationId, model.Id);
        // The key, application and creation fields are forced onto the model. SetValues copies
        // every matching property, so this stops the caller's values from changing them.
        model.Id = entity.Id;
        model.ApplicationId = applicationId;
        model.CreatedByUserId = entity.CreatedByUserId;
        model.CreatedOnDate = entity.CreatedOnDate;
        model.LastModifiedByUserId = userId;
        model.LastModifiedOnDate = DateTime.Now;
        _dbContext.Entry(entity).CurrentValues.SetValues(model);
        await _dbContext.SaveChangesAsync();
        return ToModel(entity);
    }

    /// <summary>Changes only the fields that the patch sends (not null).</summary>
    protected async Task<TModel> PatchAsync<TPatch>(Guid applicationId, Guid id, TPatch patch, Guid userId)
    {
        var entity = await GetEntityAsync(applicationId, id);
        // The ignore-null mapper copies only non-null source members onto the tracked entity. A
        // non-nullable member such as an int is never null, so it is always copied.
        AutoMapperUtils.GetIgnoreNullMapper<TPatch, TEntity>().Map(patch, entity);
        entity.LastModifiedByUserId = userId;
        entity.LastModifiedOnDate = DateTime.Now;
        await _dbContext.SaveChangesAsync();
        return ToModel(entity);
    }

    public async Task<TModel> DeleteAsync(Guid applicationId, Guid id)
    {
        var entity = await GetEntityAsync(applicationId, id);
        _dbContext.Remove(entity);
        await _dbContext.SaveChangesAsync();
        return ToModel(entity);
    }

    public async Task<List<TModel>> DeleteAsync(Guid applicationId, Guid[] ids)
    {
        // Ids that match no row of this application are skipped without error, and an empty array
        // deletes nothing.
        var entities = await _dbContext.Set<TEntity>().Where(e => e.ApplicationId == applicationId && ids.Contains(e.Id)).ToListAsync();
        _dbContext.RemoveRange(entities);
        await _dbContext.SaveChangesAsync();
        return entities.Select(ToModel).ToList();
    }

    private async Task<TEntity> GetEntityAsync(Guid applicationId, Guid id)
    {
        // Matching both the key and the application makes a row of another application look
        // absent.
        return await _dbContext.Set<TEntity>().FirstOrDefaultAsync(e => e.Id == id && e.ApplicationId == applicationId) ?? throw NotFound(id);
    }

    /// <summary>Search, then sort: <c>"-name,number"</c> orders by name descending, then number; no sort: newest first.</summary>
    private IQueryable<TEntity> Filter(Guid applicationId, TQuery query)
    {
        var rows = _dbContext.Set<TEntity>().Where(e => e.ApplicationId == applicationId);
        if (!string.IsNullOrEmpty(query.FullTextSearch))
        {
            rows = rows.Where(SearchClause(query.FullTextSearch));
        }

        // Entries are trimmed and empty ones dropped, so " -name , ,number" still yields the
        // Dynamic LINQ clause "name desc, number".
        return string.IsNullOrWhiteSpace(query.Sort)
            ? rows.OrderByDescending(e => e.CreatedOnDate)
            : rows.OrderBy(string.Join(", ", query.Sort
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(field => field.StartsWith('-') ? field[1..] + " desc" : field)));
    }

    private static TModel ToModel(TEntity entity)
    {
        return AutoMapperUtils.AutoMap<TEntity, TModel>(entity);
    }

    private static KeyNotFoundException NotFound(Guid id)
    {
        return new KeyNotFoundException($"{typeof(TEntity).Name} {id} was not found.");
    }
}
