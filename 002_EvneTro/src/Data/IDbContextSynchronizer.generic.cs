using Microsoft.EntityFrameworkCore;

namespace EvneTro.Data;

/// <summary>
/// Adds no members; the type argument alone tells one context's synchronizer from another's.
/// </summary>
public interface IDbContextSynchronizer<TDbContext> : IDbContextSynchronizer
    where TDbContext : DbContext
{
}
