/*
 * Lets an item store its position within a collection.
 */
namespace EvneTro.ViewModels;

public interface ICollectionPositionAware
{
    CollectionItemPosition CollectionPosition { get; set; }
}
