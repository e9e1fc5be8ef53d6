using Microsoft.EntityFrameworkCore;

namespace EvneTro.Data;

public class DbContextSynchronizer<TDbContext> : IDbContextSynchronizer<TDbContext>
    where TDbContext : DbContext
{
    /// <summary>
    /// Each synchronizer owns its own lock, so only code that shares this instance is kept in step.
    /// </summary>
    public ReaderWriterLockSlim Lock { get; } = new();
}
