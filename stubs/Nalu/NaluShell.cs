// Stands in for Nalu.Maui.Navigation: a Shell that shows its root page, with its intent, once it is placed in a window.
namespace Nalu;

public abstract class NaluShell : Shell
{
    private readonly NavigationService _navigationService;
    private readonly Type _rootPageType;
    private readonly object? _rootIntent;
    private bool _started;

    protected NaluShell(INavigationService navigationService, Type rootPageType, object? intent = null)
    {
        _navigationService = (NavigationService)navigationService;
        _rootPageType = rootPageType;
        _rootIntent = intent;
        _navigationService.Attach(this);
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();

        if (Parent is null || _started)
            return;

        _started = true;
        var root = new AbsoluteNavigation { new NavigationSegment { SegmentName = _rootPageType.Name, Type = _rootPageType } };
        _ = _navigationService.GoToAsync(root.WithIntent(_rootIntent));
    }
}
