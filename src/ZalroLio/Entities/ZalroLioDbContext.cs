using GALREVAN.ZalroLio.Entities.ContractCategory;
using GALREVAN.ZalroLio.Entities.Logs;
using GALREVAN.ZalroLio.Entities.SubscriptionFeeExtensions;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.ZalroLio.Entities;

public class ZalroLioDbContext : DbContext
{
    public ZalroLioDbContext(DbContextOptions<ZalroLioDbContext> options) : base(options)
    {
    }

    public DbSet<IMNEntity> IMNs => Set<IMNEntity>();

    public DbSet<MmsiEntity> Mmsis => Set<MmsiEntity>();

    public DbSet<SubscriptionFeeExtensionsEntity> SubscriptionFeeExtensions => Set<SubscriptionFeeExtensionsEntity>();

    public DbSet<SubscriptionFeeLogsEntity> SubscriptionFeeLogs => Set<SubscriptionFeeLogsEntity>();

    public DbSet<SubscriptionLogsEntity> SubscriptionLogs => Set<SubscriptionLogsEntity>();

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // SQLite can neither sort nor sum decimals.
        configurationBuilder.Properties<decimal>().HaveConversion<double>();
    }
}
