// Stands in for the Android device that runs the app: its package, storage folders, OS version, the user's
// answers to permission prompts, and the system activities (gallery, camera, settings) that a host or a test
// scripts through SystemUi.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using AndroidX.Activity.Result;

namespace StandIn;

public static class AndroidDevice
{
    static readonly HashSet<string> _granted = [];
    static readonly HashSet<string> _refused = [];

    public static string PackageName { get; set; } = "com.evnetro.app";

    /// <summary>The app's private files folder (Context.FilesDir).</summary>
    public static string FilesDir { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

    /// <summary>The root of shared storage (Movies, Pictures, Download).</summary>
    public static string SharedStorageDir { get; set; } = Path.Combine(Path.GetTempPath(), "android-shared-storage");

    public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.UpsideDownCake;

    /// <summary>Permissions that the user grants when the app asks for them.</summary>
    public static HashSet<string> UserGrants { get; } = [];

    public static Activity? CurrentActivity { get; internal set; }

    public static ContentResolver ContentResolver { get; } = new();

    public static NotificationManager NotificationManager { get; } = new();

    public static void Grant(string permission) { lock (_granted) _granted.Add(permission); }

    public static void Revoke(string permission) { lock (_granted) _granted.Remove(permission); }

    public static bool IsGranted(string permission) { lock (_granted) return _granted.Contains(permission); }

    internal static bool ShouldShowRationale(string permission) { lock (_granted) return _refused.Contains(permission) && !_granted.Contains(permission); }

    internal static Android.Content.PM.Permission AskUser(string permission)
    {
        lock (_granted)
        {
            if (_granted.Contains(permission) || UserGrants.Contains(permission))
            {
                _granted.Add(permission);
                return Android.Content.PM.Permission.Granted;
            }
            _refused.Add(permission);
            return Android.Content.PM.Permission.Denied;
        }
    }
}

/// <summary>The system activities that answer the app's intents, as the host or a test scripts them.</summary>
public static class SystemUi
{
    const int ResultOk = -1;
    const int ResultCanceled = 0;

    /// <summary>Local files that the user picks at the next gallery visit; none means the user backs out.</summary>
    public static List<string> GalleryPicks { get; } = [];

    /// <summary>The file that the camera produces at the next capture; null means the user backs out.</summary>
    public static string? CameraShot { get; set; }

    /// <summary>Intents passed to StartActivity, such as the app-details settings page.</summary>
    public static List<Intent> StartedActivities { get; } = [];

    internal static void StartActivity(Intent intent) { lock (StartedActivities) StartedActivities.Add(intent); }

    /// <summary>The alert dialogs on the screen, oldest first.</summary>
    public static List<AlertDialogShown> Alerts { get; } = [];

    internal static Task<bool> ShowAlert(string? title, string? message, string? accept)
    {
        var alert = new AlertDialogShown(title, message, accept);
        lock (Alerts) Alerts.Add(alert);
        return alert.Closed;
    }

    internal static ActivityResult Answer(Intent intent) => intent.Action switch
    {
        Intent.ActionGetContent => PickFromGallery(intent),
        MediaStore.ActionImageCapture or MediaStore.ActionVideoCapture => Capture(intent),
        _ => new ActivityResult(ResultCanceled, null),
    };

    static ActivityResult PickFromGallery(Intent intent)
    {
        var mimeTypes = intent.Extras?.Get(Intent.ExtraMimeTypes) as string[] ?? ["*/*"];
        var resolver = AndroidDevice.ContentResolver;
        var picked = GalleryPicks.Select(path => resolver.Publish(path))
            .Where(uri => resolver.GetType(uri) is { } mime && mimeTypes.Any(t => t == "*/*" || (t.EndsWith("/*") ? mime.StartsWith(t[..^1]) : mime == t)))
            .ToList();
        GalleryPicks.Clear();
        if (picked.Count == 0)
        {
            return new ActivityResult(ResultCanceled, null);
        }
        // As many gallery apps do, the first pick is the result's data even when ClipData holds them all.
        var result = new Intent();
        result.SetData(picked[0]);
        if (intent.Extras?.Get(Intent.ExtraAllowMultiple) is true)
        {
            var clip = ClipData.NewRawUri(null, picked[0]);
            foreach (var uri in picked.Skip(1))
            {
                clip.AddItem(new ClipData.Item(uri));
            }
            result.ClipData = clip;
        }
        return new ActivityResult(ResultOk, result);
    }

    static ActivityResult Capture(Intent intent)
    {
        var shot = CameraShot;
        CameraShot = null;
        if (shot is null || intent.Extras?.Get(MediaStore.ExtraOutput) is not Android.Net.Uri output)
        {
            return new ActivityResult(ResultCanceled, null);
        }
        File.Copy(shot, AndroidDevice.ContentResolver.GetPath(output, "w"), overwrite: true);
        return new ActivityResult(ResultOk, null);
    }
}

/// <summary>An alert dialog on the screen; a tap on one of its buttons closes it.</summary>
public sealed class AlertDialogShown(string? title, string? message, string? accept)
{
    readonly TaskCompletionSource<bool> _closed = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public string? Title { get; } = title;
    public string? Message { get; } = message;
    public string? Accept { get; } = accept;

    internal Task<bool> Closed => _closed.Task;

    /// <summary>Taps a button: the dialog closes, and the app learns whether it was the accept button.</summary>
    public void Tap(string button)
    {
        lock (SystemUi.Alerts) SystemUi.Alerts.Remove(this);
        _closed.TrySetResult(button == Accept);
    }
}
