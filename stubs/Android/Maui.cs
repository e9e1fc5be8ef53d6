// Stands in for the Android side of .NET MAUI that net10.0 lacks: MauiApplication, which builds the app when the
// process starts, MauiAppCompatActivity, whose OnCreate creates the app's window, and the Color-to-Android conversion.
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
        protected override void OnCreate(global::Android.OS.Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var platformApplication = IPlatformApplication.Current ?? throw new InvalidOperationException("No IPlatformApplication is running.");
            platformApplication.Application.CreateWindow(new ActivationState(new MauiContext(platformApplication.Services)));
        }
    }
}

namespace Microsoft.Maui.Platform
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToPlatform(this Color self)
        {
            self.ToRgba(out var r, out var g, out var b, out var a);
            return new(r, g, b, a);
        }
    }
}
