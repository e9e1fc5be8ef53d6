// Stands in for Nalu.Maui.Navigation: the navigation requests, a list of segments with an optional intent for the last page.
using System.Collections;

namespace Nalu;

public enum NavigationBehavior
{
    IgnoreGuards = 1,
}

public sealed class NavigationSegment
{
    internal const string PopName = "..";

    public string? SegmentName { get; init; }

    public Type? Type { get; init; }

    internal bool IsPop => SegmentName == PopName && Type is null;
}

public interface INavigationInfo : IReadOnlyList<NavigationSegment>
{
    bool IsAbsolute { get; }

    object? Intent { get; }

    NavigationBehavior? Behavior { get; }
}

public abstract class NavigationBase(NavigationBehavior? behavior) : INavigationInfo
{
    private readonly List<NavigationSegment> _segments = [];

    public abstract bool IsAbsolute { get; }

    public object? Intent { get; private set; }

    public NavigationBehavior? Behavior { get; } = behavior;

    public int Count => _segments.Count;

    public NavigationSegment this[int index] => _segments[index];

    public void Add(NavigationSegment segment) => _segments.Add(segment);

    public INavigationInfo WithIntent(object? intent)
    {
        Intent = intent;
        return this;
    }

    public IEnumerator<NavigationSegment> GetEnumerator() => _segments.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public sealed class RelativeNavigation(NavigationBehavior? behavior = null) : NavigationBase(behavior)
{
    public override bool IsAbsolute => false;

    public RelativeNavigation Push<T>() where T : class
    {
        Add(new NavigationSegment { SegmentName = typeof(T).Name, Type = typeof(T) });
        return this;
    }

    public RelativeNavigation Pop()
    {
        Add(new NavigationSegment { SegmentName = NavigationSegment.PopName });
        return this;
    }
}

public sealed class AbsoluteNavigation(NavigationBehavior? behavior = null) : NavigationBase(behavior)
{
    public override bool IsAbsolute => true;

    public AbsoluteNavigation ShellContent<T>() where T : class
    {
        Add(new NavigationSegment { SegmentName = typeof(T).Name, Type = typeof(T) });
        return this;
    }
}
