/*
 * Exposes one shared reader-writer lock that callers take around data access.
 */
using Microsoft.EntityFrameworkCore;

namespace EvneTro.Data
{
    public interface IDbContextSynchronizer
    {
        public ReaderWriterLockSlim Lock { get; }
    }
}
