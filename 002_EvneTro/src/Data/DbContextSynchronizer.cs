using Microsoft.EntityFrameworkCore;

namespace EvneTro.Data;

public interface IDbContextSynchronizer<TDbContext> : IDbContextSynchronizer
    where TDbContext : DbContext
{
}

public class DbContextSynchronizer<TDbContext> : IDbContextSynchronizer<TDbContext>
    where TDbContext : DbContext
{
    public ReaderWriterLockSlim Lock { get; } = new();
}
