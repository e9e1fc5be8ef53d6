// Stands in for MAUI Essentials' Microsoft.Maui.ApplicationModel statics, which throw on plain net10.0; compiled into the app, they take precedence (CS0436).
using Android.App;
using Android.Content.PM;
using AndroidX.Core.App;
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
    public static void BeginInvokeOnMainThread(Action action) => DeviceStandIns.Current.Dispatcher.Dispatch(action);
}

public static class Permissions
{
    public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
        Task.FromResult(AndroidDevice.IsGranted(new TPermission().Name) ? PermissionStatus.Granted : PermissionStatus.Denied);

    public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() =>
        ActivityCompat.ShouldShowRequestPermissionRationale(Platform.CurrentActivity!, new TPermission().Name);

    /// <summary>Asks through the system permission dialog and waits for its answer on the main looper.</summary>
    public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
    {
        var request = new PermissionRequest();
        ActivityCompat.RequestPermissions(request, [new TPermission().Name], 0);
        return request.Status.Task;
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

    private sealed class PermissionRequest : Activity
    {
        public TaskCompletionSource<PermissionStatus> Status { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public override void OnRequestPermissionsResult(int requestCode, string[]? permissions, Permission[]? grantResults) =>
            Status.SetResult(grantResults is [Permission.Granted] ? PermissionStatus.Granted : PermissionStatus.Denied);
    }
}

public static class Platform
{
    public static Activity? CurrentActivity => AndroidDevice.CurrentActivity;
}
