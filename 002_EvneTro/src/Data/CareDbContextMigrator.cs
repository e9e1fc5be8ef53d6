using Microsoft.EntityFrameworkCore;

namespace EvneTro.Data;

/// <summary>
/// The schema ships with the model: a missing database is created from it at startup.
/// </summary>
public class CareDbContextMigrator(IDbContextFactory<CareDbContext> dbContextFactory) : IAppDbContextMigrator
{
    public async Task MigrateAsync()
    {
        await using var dbContext = await dbContextFactory.CreateDbContextAsync();
        await dbContext.Database.EnsureCreatedAsync();
    }
}
