/*
 * Builds and caches AutoMapper mappers per source type, destination type and null-skipping flag.
 * Each configuration is built once and then reused by the mapping helpers and by the patch path of
 * the CRUD services.
 */
using System.Collections.Concurrent;
using AutoMapper;

namespace GALREVAN.Framework.Common;

public static class AutoMapperUtils
{
    private static readonly ConcurrentDictionary<(Type, Type, bool), IMapper> _mappers = new();

    public static TDestination AutoMap<TSource, TDestination>(TSource source)
    {
        return GetMapper<TSource, TDestination>(false).Map<TSource, TDestination>(source);
    }

    public static Pagination<TDestination> AutoMap<TSource, TDestination>(Pagination<TSource> source)
    {
        // The paging figures are copied unchanged; only Content is mapped, item by item.
        return new Pagination<TDestination>
        {
            Content = source.Content.Select(AutoMap<TSource, TDestination>).ToList(),
            CurrentPage = source.CurrentPage,
            PageSize = source.PageSize,
            TotalRecords = source.TotalRecords,
            TotalPages = source.TotalPages
        };
    }

    /// <summary>A mapper that leaves a destination member alone where the source member is null.</summary>
    public static IMapper GetIgnoreNullMapper<TSource, TDestination>()
    {
        return GetMapper<TSource, TDestination>(true);
    }

    private static IMapper GetMapper<TSource, TDestination>(bool ignoreNull)
    {
        // GetOrAdd may run the factory twice under a race, but only one mapper is stored and
        // returned.
        return _mappers.GetOrAdd((typeof(TSource), typeof(TDestination), ignoreNull), _ => new MapperConfiguration(config =>
        {
            var map = config.CreateMap<TSource, TDestination>();
            if (ignoreNull)
            {
                // The condition tests the source member's value, so a null leaves the destination
                // member as it was.
                map.ForAllMembers(member => member.Condition((source, destination, sourceMember) => sourceMember != null));
            }
        }).CreateMapper());
    }
}
