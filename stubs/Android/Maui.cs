// Stands in for the Android side of .NET MAUI that net10.0 lacks: MauiApplication, which builds the app when the
// process starts, MauiAppCompatActivity, whose OnCreate creates the app's window (its content attached) and whose
// pause, stop, restart and resume tell it of the app leaving and coming back, the alert dialogs that the window's pages
// show, and the Color-to-Android conversion.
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
    internal sealed class AttachedViewHandler() : Handlers.ViewHandler<IView, object>(new PropertyMapper<IView, Handlers.ViewHandler>())
    {
        protected override object CreatePlatformView() => new();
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
