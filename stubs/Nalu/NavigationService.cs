// Stands in for Nalu.Maui.Navigation: navigation over the in-memory Shell. Each page and its page model come from
// their own service scope, disposed when the page leaves; page models hear entering, appearing, disappearing and leaving.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace Nalu;

internal sealed class NavigationService(IServiceProvider services, NavigationMap map) : INavigationService
{
    private readonly Dictionary<Page, IServiceScope> _scopes = [];
    private NaluShell? _shell;

    internal void Attach(NaluShell shell) => _shell = shell;

    /// <summary>True while the service pops a page, so that the shell lets its pop through.</summary>
    internal bool IsPopping { get; private set; }

    public async Task<bool> GoToAsync(INavigationInfo navigation)
    {
        var shell = _shell ?? throw new InvalidOperationException("No NaluShell has been created.");
        var segments = navigation.ToList();
        var stack = shell.CurrentItem?.CurrentItem?.Navigation.NavigationStack.Skip(1).ToList() ?? [];
        ShellContent? target = null;
        ShellItem? leftItem = null;
        List<Page> popping;

        if (navigation.IsAbsolute)
        {
            target = FindShellContent(shell, segments[0]);
            segments.RemoveAt(0);
            popping = stack;
            if (shell.CurrentItem != target.Parent.Parent)
                leftItem = shell.CurrentItem;
        }
        else
        {
            var pops = segments.TakeWhile(s => s.IsPop).Count();
            if (shell.CurrentItem is null || pops > stack.Count)
                return false;
            segments.RemoveRange(0, pops);
            popping = stack.TakeLast(pops).ToList();
        }

        // Leaving a shell item releases all its pages; reaching another section of the same item clears that section's stack.
        var leftPages = leftItem?.Items.SelectMany(s => s.Navigation.NavigationStack.Skip(1).Reverse().Concat(s.Items.Select(c => c.Content).OfType<Page>()))
                            .Except(popping).ToList()
                        ?? ((ShellSection?)target?.Parent)?.Navigation.NavigationStack.Skip(1).Reverse().Except(popping).ToList()
                        ?? [];
        if (navigation.Behavior != NavigationBehavior.IgnoreGuards)
        {
            foreach (var page in Enumerable.Reverse(popping).Concat(leftPages))
            {
                if (page.BindingContext is ILeavingGuard guard && !await guard.CanLeaveAsync())
                    return false;
            }
        }

        if (shell.CurrentPage?.BindingContext is IDisappearingAware disappearing)
            await disappearing.OnDisappearingAsync();

        foreach (var page in Enumerable.Reverse(popping))
        {
            await PopAsync(() => shell.CurrentItem!.CurrentItem.Navigation.PopAsync(false));
            Release(page);
        }

        var intentDelivered = navigation.Intent is null;
        if (target is not null)
        {
            var section = (ShellSection)target.Parent;
            var item = (ShellItem)section.Parent;
            var created = target.Content is not Page;
            if (created)
                target.Content = CreatePage(map.GetPageType(Navigation.GetPageType(target)!));
            section.CurrentItem = target;
            item.CurrentItem = section;
            shell.CurrentItem = item;

            foreach (var page in leftPages)
            {
                if (page.Parent is ShellContent content)
                    content.Content = null;
                else
                    await PopAsync(() => ((ShellSection)page.Parent).Navigation.PopToRootAsync(false));
                Release(page);
            }

            if (created)
                intentDelivered |= await EnterAsync((Page)target.Content, segments.Count == 0 ? navigation.Intent : null);
        }

        for (var i = 0; i < segments.Count; i++)
        {
            if (segments[i].IsPop)
                throw new InvalidOperationException("Pop can only start a relative navigation.");
            var page = CreatePage(map.GetPageType(segments[i].Type!));
            await shell.CurrentItem!.CurrentItem.Navigation.PushAsync(page, false);
            intentDelivered |= await EnterAsync(page, i == segments.Count - 1 ? navigation.Intent : null);
        }

        intentDelivered |= await NotifyAsync(shell.CurrentPage?.BindingContext, typeof(IAppearingAware<>), navigation.Intent,
            model => (model as IAppearingAware)?.OnAppearingAsync());
        if (!intentDelivered)
            throw new InvalidOperationException($"{shell.CurrentPage?.BindingContext?.GetType().Name} takes no intent of type {navigation.Intent!.GetType().Name}.");
        return true;
    }

    /// <summary>Runs a pop of the service's own, which the shell lets through.</summary>
    private async Task PopAsync(Func<Task> pop)
    {
        IsPopping = true;
        try
        {
            await pop();
        }
        finally
        {
            IsPopping = false;
        }
    }

    private ShellContent FindShellContent(Shell shell, NavigationSegment segment)
    {
        var pageType = segment.Type is null ? null : map.GetPageType(segment.Type);
        return shell.Items.SelectMany(i => i.Items).SelectMany(s => s.Items)
                   .FirstOrDefault(c => pageType is not null ? Navigation.GetPageType(c) == pageType : c.Route == segment.SegmentName)
               ?? throw new InvalidOperationException($"No ShellContent shows {segment.Type?.Name ?? segment.SegmentName}.");
    }

    private Page CreatePage(Type pageType)
    {
        var scope = services.CreateScope();
        var page = (Page)scope.ServiceProvider.GetRequiredService(pageType);
        if (page.BindingContext is null && map.GetPageModelType(pageType) is { } pageModelType)
            page.BindingContext = scope.ServiceProvider.GetRequiredService(pageModelType);
        _scopes[page] = scope;
        return page;
    }

    private void Release(Page page)
    {
        if (_scopes.Remove(page, out var scope))
            scope.Dispose();
    }

    private static Task<bool> EnterAsync(Page page, object? intent) =>
        NotifyAsync(page.BindingContext, typeof(IEnteringAware<>), intent, model => (model as IEnteringAware)?.OnEnteringAsync());

    /// <summary>
    /// Hands the intent to the matching generic interface if the model has one, else calls the plain one; true when the intent was handed on.
    /// </summary>
    private static async Task<bool> NotifyAsync(object? model, Type intentAware, object? intent, Func<object?, ValueTask?> withoutIntent)
    {
        var aware = intent is null ? null : model?.GetType().GetInterfaces().FirstOrDefault(i =>
            i.IsGenericType && i.GetGenericTypeDefinition() == intentAware && i.GetGenericArguments()[0].IsInstanceOfType(intent));
        if (aware is not null)
        {
            await (ValueTask)aware.GetMethods()[0].Invoke(model, BindingFlags.DoNotWrapExceptions, null, [intent], null)!;
            return true;
        }

        if (withoutIntent(model) is { } task)
            await task;
        return false;
    }
}
