/*
 * Creates units of work bound to a specific EF Core context type.
 */
using Microsoft.EntityFrameworkCore;

namespace EvneTro.Data
{
    public interface IUnitOfWorkFactory<TDbContext>
        where TDbContext : DbContext
    {
        IUnitOfWork<TDbContext> Create();
    }
}
