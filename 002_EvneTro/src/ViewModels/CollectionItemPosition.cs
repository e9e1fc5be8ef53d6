
/*
 * Holds two flags marking whether a collection item is first or last.
 */
namespace EvneTro.ViewModels;

public record struct CollectionItemPosition(bool IsFirst, bool IsLast);
