using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

namespace EvneTro.Data;

/// <summary>
/// A context whose reads and writes take the shared lock of its synchronizer, so pooled contexts on
/// one SQLite file never write at the same time. The lock is taken only around synchronous work,
/// never across an await.
/// </summary>
public abstract class SynchronizedDbContext<TDbContext> : DbContext, IUnitOfWork<TDbContext>, IDatabaseData
    where TDbContext : SynchronizedDbContext<TDbContext>
{
    private readonly ReaderWriterLockSlim? _lock;

    protected SynchronizedDbContext(DbContextOptions<TDbContext> options)
        : base(options)
    {
        // Pooled contexts take only their options, so the synchronizer comes from the application
        // services that the pool recorded in them.
        _lock = options.FindExtension<CoreOptionsExtension>()?.ApplicationServiceProvider?
            .GetService<IDbContextSynchronizer<TDbContext>>()?.Lock;
    }

    TDbContext IUnitOfWork<TDbContext>.Database => (TDbContext)this;

    public IQueryable<T> Query<T>()
        where T : class
    {
        return Set<T>();
    }

    public override int SaveChanges(bool acceptAllChangesOnSuccess)
    {
        return Write(() => base.SaveChanges(acceptAllChangesOnSuccess));
    }

    public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        return Task.FromResult(SaveChanges(acceptAllChangesOnSuccess));
    }

    public Task<int> SaveChangesAsync()
    {
        return SaveChangesAsync(true);
    }

    public Task<List<T>> ReadAsync<T>(Func<IDatabaseData, IQueryable<T>> data)
    {
        return Task.FromResult(Read(data));
    }

    public List<T> Read<T>(Func<IDatabaseData, IQueryable<T>> data)
    {
        return Read(db => data(db).ToList());
    }

    public Task<T> ReadAsync<T>(Func<IDatabaseData, Task<T>> data)
    {
        // SQLite completes its async calls synchronously, so the lock still covers the query.
        return Read(data);
    }

    public T Read<T>(Func<IDatabaseData, T> data)
    {
        _lock?.EnterReadLock();
        try
        {
            return data(this);
        }
        finally
        {
            _lock?.ExitReadLock();
        }
    }

    public Task TruncateAsync<T>()
        where T : class
    {
        Truncate<T>();
        return Task.CompletedTask;
    }

    public void Truncate<T>()
        where T : class
    {
        Write(() => Set<T>().ExecuteDelete());
    }

    private int Write(Func<int> write)
    {
        _lock?.EnterWriteLock();
        try
        {
            return write();
        }
        finally
        {
            _lock?.ExitWriteLock();
        }
    }
}
