// Stands in for Nalu.Maui.Navigation: a Shell that shows its root page, with its intent, once it is placed in a window,
// and sends its own back navigation (the back arrow, the back key) through the navigation service.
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

    protected override void OnNavigating(ShellNavigatingEventArgs args)
    {
        base.OnNavigating(args);

        // A pop that the navigation service did not start is the shell's own back (a pop back to the first page comes as
        // PopToRoot): it leaves as Navigation.Relative().Pop() does, with its guards and disappearing calls.
        if (args.Source is not (ShellNavigationSource.Pop or ShellNavigationSource.PopToRoot) || _navigationService.IsPopping || !args.CanCancel)
            return;
        args.Cancel();
        var back = Nalu.Navigation.Relative();
        var pops = args.Source == ShellNavigationSource.Pop ? 1 : CurrentItem.CurrentItem.Navigation.NavigationStack.Count - 1;
        for (var i = 0; i < pops; i++)
            back.Pop();
        _ = _navigationService.GoToAsync(back);
    }
}
