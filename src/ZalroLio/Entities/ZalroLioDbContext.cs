/*
 * Maps the app's entities, and the order service's OrderGroup, to Entity Framework Core sets. The
 * model gives each order group a one-to-many link to its details with cascade delete, and converts
 * every decimal to double for storage.
 */
using GALREVAN.OrderService.Business;
using GALREVAN.ZalroLio.Entities.ContractCategory;
using GALREVAN.ZalroLio.Entities.Logs;
using GALREVAN.ZalroLio.Entities.SubscriptionFeeExtensions;
using GALREVAN.ZalroLio.Entities.TransactionSummaries;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.ZalroLio.Entities;

public class ZalroLioDbContext : DbContext
{
    public ZalroLioDbContext(DbContextOptions<ZalroLioDbContext> options) : base(options)
    {
    }

    /// <summary>
    /// Each property calls Set&lt;T&gt;() on every read, so no set is stored in a field.
    /// </summary>
    public DbSet<IMNEntity> IMNs => Set<IMNEntity>();

    public DbSet<MmsiEntity> Mmsis => Set<MmsiEntity>();

    public DbSet<SubscriptionFeeExtensionsEntity> SubscriptionFeeExtensions => Set<SubscriptionFeeExtensionsEntity>();

    public DbSet<SubscriptionFeeLogsEntity> SubscriptionFeeLogs => Set<SubscriptionFeeLogsEntity>();

    public DbSet<SubscriptionLogsEntity> SubscriptionLogs => Set<SubscriptionLogsEntity>();

    public DbSet<OrderGroup> OrderGroups => Set<OrderGroup>();

    public DbSet<TransactionSummaryEntity> TransactionSummaries => Set<TransactionSummaryEntity>();

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // A group's details go with it, so that a group synced again replaces the stored one whole.
        modelBuilder.Entity<OrderGroup>().HasMany(orderGroup => orderGroup.Details).WithOne().OnDelete(DeleteBehavior.Cascade);
    }

    /// <summary>
    /// Covers all decimal properties, such as Amount and TotalAmount, so stored values carry double
    /// precision.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // SQLite can neither sort nor sum decimals.
        configurationBuilder.Properties<decimal>().HaveConversion<double>();
    }
}
