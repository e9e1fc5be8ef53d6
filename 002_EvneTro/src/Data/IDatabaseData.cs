/*
 * Exposes a queryable view of stored entities of any reference type.
 */
namespace EvneTro.Data
{
    public interface IDatabaseData
    {
        IQueryable<T> Query<T>()
            where T : class;
    }
}
