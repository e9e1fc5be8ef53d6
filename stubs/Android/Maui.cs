// Stands in for the Android side of .NET MAUI that net10.0 lacks: MauiApplication, which builds the app when the
// process starts, MauiAppCompatActivity, whose OnCreate creates the app's window (its content attached) and whose
// pause, stop, restart and resume tell it of the app leaving and coming back, and the Color-to-Android conversion.
using Microsoft.Extensions.DependencyInjection;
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
            var mauiContext = new MauiContext(platformApplication.Services);
            _window = platformApplication.Application.CreateWindow(new ActivationState(mauiContext));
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

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToPlatform(this Color self)
        {
            self.ToRgba(out var r, out var g, out var b, out var a);
            return new(r, g, b, a);
        }
    }
}
