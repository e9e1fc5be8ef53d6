// Stands in for the Android side of .NET MAUI that net10.0 lacks: MauiApplication, which builds the app when the
// process starts, MauiAppCompatActivity, whose OnCreate creates the app's window (its content attached) and whose
// pause, stop, restart and resume tell it of the app leaving and coming back, the platform side of the views that the
// shown pages hold and their focus, the alert dialogs that the window's pages show, and the Color-to-Android conversion.
using System.Collections;
using System.Collections.Specialized;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : global::Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) { }

        public IServiceProvider Services { get; private set; } = null!;

        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Services = CreateMauiApp().Services;
            IPlatformApplication.Current = this;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        private IWindow? _window;

        /// <summary>Where MAUI's permission requests wait for the results that the activity hands on.</summary>
        public static event Action<int, global::Android.Content.PM.Permission[]?>? PermissionsResulted;

        public override void OnRequestPermissionsResult(int requestCode, string[]? permissions, global::Android.Content.PM.Permission[]? grantResults) =>
            PermissionsResulted?.Invoke(requestCode, grantResults);

        protected override void OnCreate(global::Android.OS.Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var platformApplication = IPlatformApplication.Current ?? throw new InvalidOperationException("No IPlatformApplication is running.");
            var mauiContext = new MauiContext(new Platform.DialogServices(platformApplication.Services));
            _window = platformApplication.Application.CreateWindow(new ActivationState(mauiContext));
            if (_window.Handler is null)
            {
                var windowHandler = new Platform.AttachedWindowHandler();
                windowHandler.SetMauiContext(mauiContext);
                _window.Handler = windowHandler;
            }

            if (_window.Content is { Handler: null } content)
            {
                var handler = new Platform.AttachedViewHandler();
                handler.SetMauiContext(mauiContext);
                content.Handler = handler;
            }

            if (_window.Content is Shell shell)
                Platform.ShownViews.Follow(shell, mauiContext);
        }

        protected override void OnResume()
        {
            base.OnResume();
            _window?.Activated();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _window?.Deactivated();
        }

        protected override void OnStop()
        {
            base.OnStop();
            _window?.Stopped();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            _window?.Resumed();
        }
    }
}

namespace Microsoft.Maui.Platform
{
    /// <summary>The platform view that the window's content gets on a phone; here an empty one, so the content counts as attached.</summary>
    internal sealed class AttachedViewHandler() : Handlers.ViewHandler<IView, object>(new PropertyMapper<IView, Handlers.ViewHandler>(), PlatformFocus.Commands)
    {
        protected override object CreatePlatformView() => new();
    }

    /// <summary>
    /// The phone's focus, which one view of the window holds: a view asked to take it gets it, and is told so (its
    /// IsFocused, Focused), the view that held it loses it (Unfocused), and a view asked to give it up does.
    /// </summary>
    internal static class PlatformFocus
    {
        private static IView? s_focused;

        public static readonly CommandMapper<IView, IViewHandler> Commands = new(Handlers.ViewHandler.ViewCommandMapper)
        {
            [nameof(IView.Focus)] = (_, view, args) =>
            {
                if (s_focused is not null && s_focused != view)
                    s_focused.IsFocused = false;
                s_focused = view;
                view.IsFocused = true;
                ((FocusRequest)args!).TrySetResult(true);
            },
            [nameof(IView.Unfocus)] = (_, view, _) =>
            {
                if (s_focused == view)
                    s_focused = null;
                view.IsFocused = false;
            },
        };
    }

    /// <summary>
    /// The platform side that a phone gives the views of the page it shows: when the shell shows a page, the page and each
    /// view in it get an empty platform view, and so does each view added later below one that has it; a CollectionView
    /// gets one that builds its item views.
    /// </summary>
    internal static class ShownViews
    {
        public static void Follow(Shell shell, IMauiContext mauiContext)
        {
            // A page pushed or popped, or a shell item changed, is told by Navigated; a tab of the same item by its page's Appearing.
            shell.Navigated += (_, _) => Attach(shell.CurrentPage, mauiContext);
            shell.DescendantAdded += (_, e) =>
            {
                if (e.Element is Page page)
                    page.Appearing += (_, _) => Attach(page, mauiContext);
                else if (e.Element.Parent is VisualElement { Handler: not null })
                    Attach(e.Element, mauiContext);
            };
            Attach(shell.CurrentPage, mauiContext);
        }

        private static void Attach(Element? element, IMauiContext mauiContext)
        {
            if (element is not VisualElement view)
                return;
            if (view.Handler is null)
            {
                IViewHandler handler = view is ItemsView ? new ItemsViewHandler() : new AttachedViewHandler();
                handler.SetMauiContext(mauiContext);
                view.Handler = handler;
            }

            foreach (var child in ((IVisualTreeElement)view).GetVisualChildren())
                Attach(child as Element, mauiContext);
        }
    }

    /// <summary>
    /// A CollectionView's platform side: one item view per item of ItemsSource from ItemTemplate (or the template its
    /// selector picks), its logical child, rebuilt on the main thread when the source changes.
    /// </summary>
    internal sealed class ItemsViewHandler() : Handlers.ViewHandler<ItemsView, object>(ItemsMapper, PlatformFocus.Commands)
    {
        private static readonly PropertyMapper<ItemsView, ItemsViewHandler> ItemsMapper = new()
        {
            [nameof(ItemsView.ItemsSource)] = (handler, view) => handler.Follow(view.ItemsSource),
            [nameof(ItemsView.ItemTemplate)] = (handler, _) => handler.BuildItemViews(),
        };

        private readonly List<Element> _itemViews = [];
        private IEnumerable? _items;

        protected override object CreatePlatformView() => new();

        protected override void DisconnectHandler(object platformView)
        {
            Follow(null);
            base.DisconnectHandler(platformView);
        }

        private void Follow(IEnumerable? items)
        {
            if (_items is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= OnItemsChanged;
            _items = items;
            if (_items is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += OnItemsChanged;
            BuildItemViews();
        }

        // A source may change on any thread; the item views are built on the main thread, as a view must.
        private void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (((IElementHandler)this).VirtualView is ItemsView { Dispatcher: { IsDispatchRequired: true } dispatcher })
                dispatcher.Dispatch(BuildItemViews);
            else
                BuildItemViews();
        }

        private void BuildItemViews()
        {
            // The handler's view, unless a build dispatched before the handler was disconnected comes after it.
            if (((IElementHandler)this).VirtualView is not ItemsView itemsView)
                return;
            foreach (var view in _itemViews)
                itemsView.RemoveLogicalChild(view);
            _itemViews.Clear();

            foreach (var item in _items?.Cast<object?>().ToList() ?? [])
            {
                var template = itemsView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : itemsView.ItemTemplate;
                if (template?.CreateContent() is not View view)
                    continue;
                view.BindingContext = item;
                _itemViews.Add(view);
                itemsView.AddLogicalChild(view);
            }
        }
    }

    /// <summary>The window's platform side; with it, the window's alert manager finds the phone's alert dialog.</summary>
    internal sealed class AttachedWindowHandler() : Handlers.ElementHandler<IWindow, object>(new PropertyMapper<IWindow, IElementHandler>())
    {
        protected override object CreatePlatformElement() => new();
    }

    /// <summary>The app's services, and the phone's alert dialog under the key that MAUI's alert manager asks for.</summary>
    internal sealed class DialogServices(IServiceProvider services) : IKeyedServiceProvider
    {
        public object? GetService(Type serviceType) => services.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            serviceKey is "Microsoft.Maui.Controls.DisplayAlert" && serviceType == typeof(Func<Page, AlertArguments, Task<bool>>)
                ? new Func<Page, AlertArguments, Task<bool>>((_, alert) => StandIn.SystemUi.ShowAlert(alert.Title, alert.Message, alert.Accept))
                : services.GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No {serviceType} is registered under {serviceKey}.");
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToPlatform(this Color self)
        {
            self.ToRgba(out var r, out var g, out var b, out var a);
            return new(r, g, b, a);
        }
    }
}
