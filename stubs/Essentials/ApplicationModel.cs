// Stands in for MAUI Essentials' Microsoft.Maui.ApplicationModel statics, which throw on plain net10.0; compiled into the app, they take precedence (CS0436).
using Android.App;
using Android.Content.PM;
using AndroidX.Core.App;
using Microsoft.Maui;
using StandIn;
using StandIn.Essentials;

namespace Microsoft.Maui.ApplicationModel;

public static class AppInfo
{
    public static IAppInfo Current => DeviceStandIns.Current.AppInfo;

    public static string PackageName => Current.PackageName;
}

public static class VersionTracking
{
    public static IVersionTracking Default => DeviceStandIns.Current.VersionTracking;
}

public static class Launcher
{
    public static ILauncher Default => DeviceStandIns.Current.Launcher;

    public static Task<bool> OpenAsync(Uri uri) => Default.OpenAsync(uri);
}

public static class MainThread
{
    /// <summary>
    /// Always queues the action, even when called on the main thread, whereas MAUI Essentials runs
    /// it at once in that case; code that expects it to have run before the call returns sees a
    /// difference here.
    /// </summary>
    public static void BeginInvokeOnMainThread(Action action) => DeviceStandIns.Current.Dispatcher.Dispatch(action);
}

public static class Permissions
{
    public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
        Task.FromResult(AndroidDevice.IsGranted(new TPermission().Name) ? PermissionStatus.Granted : PermissionStatus.Denied);

    public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() =>
        ActivityCompat.ShouldShowRequestPermissionRationale(Platform.CurrentActivity!, new TPermission().Name);

    private static int _requestCode = 2000;

    /// <summary>
    /// Asks through the system permission dialog from the current activity, and waits until that
    /// activity hands the answer on to MAUI.
    /// </summary>
    public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
    {
        var requestCode = Interlocked.Increment(ref _requestCode);
        var status = new TaskCompletionSource<PermissionStatus>(TaskCreationOptions.RunContinuationsAsynchronously);
        void OnResult(int code, Permission[]? grantResults)
        {
            if (code != requestCode)
                return;
            MauiAppCompatActivity.PermissionsResulted -= OnResult;
            status.SetResult(grantResults is [Permission.Granted] ? PermissionStatus.Granted : PermissionStatus.Denied);
        }
        MauiAppCompatActivity.PermissionsResulted += OnResult;
        ActivityCompat.RequestPermissions(Platform.CurrentActivity!, [new TPermission().Name], requestCode);
        return status.Task;
    }

    public abstract class BasePermission
    {
        public abstract string Name { get; }
    }

    public class Photos : BasePermission
    {
        public override string Name => "android.permission.READ_MEDIA_IMAGES";
    }

    public class Camera : BasePermission
    {
        public override string Name => "android.permission.CAMERA";
    }
}

public static class Platform
{
    public static Activity? CurrentActivity => AndroidDevice.CurrentActivity;
}
