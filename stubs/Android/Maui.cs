// Stands in for the Android side of .NET MAUI that net10.0 lacks: MauiAppCompatActivity, whose OnCreate creates
// the app's window, and the Color-to-Android conversion.
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui
{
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
