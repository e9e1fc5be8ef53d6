/*
 * Extends a synchronized observable collection so that items implementing ICollectionPositionAware
 * always know whether they are first or last. Inserts, range adds, removals and full replacements
 * each adjust only the flags of the affected neighbours, rather than rescanning the list. Flags
 * are written before the base collection changes, so observers see positions already in place when
 * notified.
 */
namespace EvneTro.ViewModels;

public class PositionAwareObservableCollection<T> : SynchronizedObservableCollection<T>
{
    public PositionAwareObservableCollection()
        : base() { }

    public PositionAwareObservableCollection(IEnumerable<T> collection)
        : base(AdjustPositions(collection)) { }

    protected override void ReplaceItems(IEnumerable<T> items)
    {
        base.ReplaceItems(AdjustPositions(items));
    }

    protected override void InsertItem(int index, T item)
    {
        if (item is ICollectionPositionAware collectionItem)
        {
            // This runs before base.InsertItem, so this[0] and this[Count - 1] still refer to the
            // old first and last items. Inserting into an empty list makes the item both first and
            // last. For example, with Count 3 an insert at index 3 is last, and the old item at
            // index 2 loses IsLast.
            var isFirst = index == 0;
            var count = Count;
            var isLast = index == count;

            collectionItem.CollectionPosition = new(isFirst, isLast);

            if (isFirst && count > 0 /* currently is not empty */)
            {
                if (this[0] is ICollectionPositionAware previousFirstItem)
                {
                    var position = previousFirstItem.CollectionPosition;
                    position.IsFirst = false;
                    previousFirstItem.CollectionPosition = position;
                }
            }
            if (isLast && count > 0 /* currently is not empty */)
            {
                if (this[Count - 1] is ICollectionPositionAware previousLastItem)
                {
                    var position = previousLastItem.CollectionPosition;
                    position.IsLast = false;
                    previousLastItem.CollectionPosition = position;
                }
            }
        }

        base.InsertItem(index, item);
    }

    protected override void AddRangeItems(List<T> newItems)
    {
        // set positions for new items
        if (Count > 0) // currently is not empty
        {
            if (this[Count - 1] is ICollectionPositionAware previousLastItem)
            {
                var position = previousLastItem.CollectionPosition;
                position.IsLast = false;
                previousLastItem.CollectionPosition = position;
            }
        }
        else
        {
            // Only the ends are touched; items between them keep whatever flags they already had.
            // With a single new item in an empty list, this sets IsFirst and the step below then
            // sets IsLast as well.
            if (newItems[0] is ICollectionPositionAware firstItem)
            {
                var position = firstItem.CollectionPosition;
                position.IsFirst = true;
                position.IsLast = false;
                firstItem.CollectionPosition = position;
            }
        }

        if (newItems[^1] is ICollectionPositionAware lastItem)
        {
            var position = lastItem.CollectionPosition;
            position.IsLast = true;
            lastItem.CollectionPosition = position;
        }

        base.AddRangeItems(newItems);
    }

    protected override void RemoveItem(int index)
    {
        var count = Count;

        // The removed item is cleared so it does not keep stale flags after leaving the list.
        if (this[index] is ICollectionPositionAware item)
        {
            item.CollectionPosition = new(IsFirst: false, IsLast: false);
        }

        base.RemoveItem(index);

        // count is now count - 1
        if (--count > 0 /* is not empty now */)
        {
            if (index == 0)
            {
                if (this[0] is ICollectionPositionAware newFirstItem)
                {
                    var position = newFirstItem.CollectionPosition;
                    position.IsFirst = true;
                    newFirstItem.CollectionPosition = position;
                }
            }
            if (index == count)
            {
                if (this[count - 1] is ICollectionPositionAware newLastItem)
                {
                    var position = newLastItem.CollectionPosition;
                    position.IsLast = true;
                    newLastItem.CollectionPosition = position;
                }
            }
        }
    }

    /// <summary>
    /// This works lazily with a one-item delay, holding each item until the next arrives so the
    /// final one can be marked last. Middle items are reset to default, so flags change as the base
    /// enumerates. One item ends up both first and last, and an empty input yields nothing.
    /// </summary>
    private static IEnumerable<T> AdjustPositions(IEnumerable<T> items)
    {
        var empty = true;
        var item = default(T);

        foreach (var current in items)
        {
            // yield/return previous item
            if (empty == false)
            {
                yield return item!;
            }
            item = current;

            if (item is ICollectionPositionAware collectionItem)
            {
                if (empty /* is first item */)
                {
                    var position = collectionItem.CollectionPosition;
                    position.IsFirst = true;
                    position.IsLast = false;

                    collectionItem.CollectionPosition = position;
                }
                else
                {
                    collectionItem.CollectionPosition = default;
                }
            }
            empty = false;
        }

        if (empty == false)
        {
            if (item is ICollectionPositionAware lastItem)
            {
                var position = lastItem.CollectionPosition;
                position.IsLast = true;

                lastItem.CollectionPosition = position;
            }
            yield return item!;
        }
    }
}
