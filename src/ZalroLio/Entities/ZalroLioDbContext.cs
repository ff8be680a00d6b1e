using GALREVAN.ZalroLio.Entities.ContractCategory;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.ZalroLio.Entities;

public class ZalroLioDbContext : DbContext
{
    public ZalroLioDbContext(DbContextOptions<ZalroLioDbContext> options) : base(options)
    {
    }

    public DbSet<IMNEntity> IMNs => Set<IMNEntity>();

    public DbSet<MmsiEntity> Mmsis => Set<MmsiEntity>();

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // SQLite can neither sort nor sum decimals.
        configurationBuilder.Properties<decimal>().HaveConversion<double>();
    }
}
