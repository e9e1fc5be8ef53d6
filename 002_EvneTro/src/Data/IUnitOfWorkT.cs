using Microsoft.EntityFrameworkCore;

namespace EvneTro.Data;

/// <summary>
/// A unit of work that also hands out its context, for the EF Core calls IUnitOfWork does not
/// wrap.
/// </summary>
public interface IUnitOfWork<out TDbContext> : IUnitOfWork, IAsyncDisposable
    where TDbContext : DbContext
{
    TDbContext Database { get; }
}
