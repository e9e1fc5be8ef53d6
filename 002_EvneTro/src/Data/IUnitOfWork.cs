/*
 * Defines a disposable unit of work over Entity Framework Core: callers stage additions, updates,
 * removals and attachments, then persist them with SaveChanges or SaveChangesAsync, which return
 * an int. Reads go through delegates that receive an IDatabaseData and build a query, so callers
 * do not touch the context directly.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Query;

namespace EvneTro.Data;

public interface IUnitOfWork : IDisposable
{
    /// <summary>
    /// Exposes EF Core's change tracker, so callers can inspect or adjust entity states before
    /// saving.
    /// </summary>
    ChangeTracker ChangeTracker { get; }

    #region Change Context

    EntityEntry Add(object entity);

    void AddRange(params object[] entities);

    void AddRange(IEnumerable<object> entities);

    /// <summary>
    /// Only works for previously tracked entities
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    EntityEntry Update(object entity);

    void UpdateRange(params object[] entities);

    void UpdateRange(IEnumerable<object> entities);

    /// <summary>
    /// Only works for previously tracked entities
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    EntityEntry Remove(object entity);

    void RemoveRange(params object[] entities);

    void RemoveRange(IEnumerable<object> entities);

    EntityEntry Attach(object entity);

    void AttachRange(params object[] entities);

    void AttachRange(IEnumerable<object> entities);

    Task<int> SaveChangesAsync();

    int SaveChanges();

    #endregion Change Context

    #region Read

    /// <summary>
    /// The delegate builds a query from IDatabaseData, and the result comes back as a List.
    /// </summary>
    Task<List<T>> ReadAsync<T>(Func<IDatabaseData, IQueryable<T>> data);

    List<T> Read<T>(Func<IDatabaseData, IQueryable<T>> data);

    /// <summary>
    /// This overload takes delegates that run their own asynchronous terminal operation and return
    /// one value.
    /// </summary>
    Task<T> ReadAsync<T>(Func<IDatabaseData, Task<T>> data);

    T Read<T>(Func<IDatabaseData, T> data);

    /// <summary>
    /// Generic over any reference-type entity, matching the constraint on IDatabaseData.Query.
    /// </summary>
    Task TruncateAsync<T>()
            where T : class;

    void Truncate<T>()
            where T : class;

    #endregion Read

    /// <summary>
    /// Returns EF Core's typed entry for an entity, which gives access to its tracked state and
    /// property values.
    /// </summary>
    EntityEntry<TEntity> Entry<TEntity>(TEntity entity)
        where TEntity : class;
}
