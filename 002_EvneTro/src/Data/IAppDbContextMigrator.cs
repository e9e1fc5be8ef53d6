/*
 * Declares two database contracts: one that applies migrations asynchronously, and one that
 * configures EF Core options for a given context type.
 */
using Microsoft.EntityFrameworkCore;

namespace EvneTro.Data
{
    public interface IAppDbContextMigrator
    {
        Task MigrateAsync();
    }

    public interface IDbContextOptionsConfigurator<TDbContext>
        where TDbContext : DbContext
    {
        void Configure(DbContextOptionsBuilder optionsBuilder);
    }
}
