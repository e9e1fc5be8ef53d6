// Stands in for Mono.Android's Android.Content, Android.Net, Android.OS, Android.Provider and Android.Manifest:
// contexts of the simulated device (StandIn.AndroidDevice), content URIs mapped to local files, intents and
// their extras, and the main looper.
using System.Collections.Concurrent;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Java.IO;
using StandIn;
using Uri = Android.Net.Uri;

namespace Android
{
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        public string? PackageName => AndroidDevice.PackageName;

        public ContentResolver? ContentResolver => AndroidDevice.ContentResolver;

        public Java.IO.File? FilesDir => new(Directory.CreateDirectory(AndroidDevice.FilesDir).FullName);

        /// <summary>
        /// Gives null for any name other than the notification service, whereas Android returns a
        /// manager for each of its system service names.
        /// </summary>
        public Java.Lang.Object? GetSystemService(string name) => name == NotificationService ? AndroidDevice.NotificationManager : null;

        /// <summary>
        /// Only records the intent in SystemUi.StartedActivities and launches nothing, unlike
        /// Android, which starts the activity.
        /// </summary>
        public void StartActivity(Intent? intent) => SystemUi.StartActivity(intent!);
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";

        public Intent() { }

        public Intent(string? action) => Action = action;

        public string? Action { get; private set; }
        public string? Type { get; private set; }
        public Uri? Data { get; private set; }
        public ActivityFlags Flags { get; private set; }
        /// <summary>
        /// Hands out the live bundle, so changes to it show in the intent; Android's getExtras
        /// returns a copy.
        /// </summary>
        public Bundle? Extras { get; private set; }
        public ClipData? ClipData { get; set; }

        public Intent SetAction(string? action) { Action = action; return this; }
        /// <summary>
        /// Type and Data are kept apart here, while on Android setType clears the data and setData
        /// clears the type.
        /// </summary>
        public Intent SetType(string? type) { Type = type; return this; }
        public Intent SetData(Uri? data) { Data = data; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string? name, bool value) => Put(name, value);
        public Intent PutExtra(string? name, string? value) => Put(name, value);
        public Intent PutExtra(string? name, string[]? value) => Put(name, value);
        public Intent PutExtra(string? name, Uri? value) => Put(name, value);

        Intent Put(string? name, object? value)
        {
            (Extras ??= new Bundle()).Put(name!, value);
            return this;
        }
    }

    public sealed class ClipData : Java.Lang.Object
    {
        readonly List<Item> _items = [];

        ClipData(Item item) => _items.Add(item);

        public static ClipData NewRawUri(string? label, Uri? uri) => new(new Item(uri));

        public int ItemCount => _items.Count;

        public void AddItem(Item? item) => _items.Add(item!);

        public Item GetItemAt(int index) => _items[index];

        public sealed class Item(Uri? uri) : Java.Lang.Object
        {
            public Uri? Uri { get; } = uri;
        }
    }

    /// <summary>Maps content:// URIs to local files of the device; file:// URIs name local files directly.</summary>
    public sealed class ContentResolver : Java.Lang.Object
    {
        static readonly Dictionary<string, string> _mimeTypes = new()
        {
            [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".png"] = "image/png", [".gif"] = "image/gif",
            [".webp"] = "image/webp", [".heic"] = "image/heic", [".mp4"] = "video/mp4", [".mov"] = "video/quicktime",
            [".3gp"] = "video/3gpp", [".webm"] = "video/webm", [".mkv"] = "video/x-matroska",
        };

        readonly ConcurrentDictionary<string, string> _files = new();
        int _next;

        internal ContentResolver() { }

        /// <summary>Shares a local file under a content URI of <paramref name="authority"/>, as a provider of the device does.</summary>
        public Uri Publish(string path, string authority = "media")
        {
            var uri = Uri.Parse($"content://{authority}/{Interlocked.Increment(ref _next)}/{System.Uri.EscapeDataString(Path.GetFileName(path))}")!;
            _files[uri.ToString()] = Path.GetFullPath(path);
            return uri;
        }

        public string? GetType(Uri uri) =>
            TryGetPath(uri) is { } path && System.IO.File.Exists(path) ? _mimeTypes.GetValueOrDefault(Path.GetExtension(path).ToLowerInvariant()) : null;

        public ParcelFileDescriptor? OpenFileDescriptor(Uri uri, string mode) => new(new FileDescriptor(GetPath(uri, mode)));

        public AssetFileDescriptor? OpenAssetFileDescriptor(Uri uri, string mode) => new(new FileInfo(GetPath(uri, mode)).Length);

        internal string GetPath(Uri uri, string mode)
        {
            var path = TryGetPath(uri) ?? throw new Java.IO.FileNotFoundException($"No content provider: {uri}");
            if (mode.Contains('w'))
            {
                System.IO.File.Open(path, FileMode.OpenOrCreate).Dispose();
            }
            return System.IO.File.Exists(path) ? path : throw new Java.IO.FileNotFoundException($"{path}: open failed: ENOENT (No such file or directory)");
        }

        string? TryGetPath(Uri uri) => uri.Scheme switch
        {
            "content" => _files.GetValueOrDefault(uri.ToString()),
            "file" => uri.Path,
            _ => null,
        };
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
        LayoutDirection = 0x2000,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    public sealed class AssetFileDescriptor(long length) : Java.Lang.Object
    {
        public long Length { get; } = length;
    }

    public class Resources : Java.Lang.Object
    {
        public sealed class Theme : Java.Lang.Object;
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string _text;

        Uri(string text) => _text = text;

        public static Uri? Parse(string? uriString) => new(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        public string? Scheme => _text.IndexOf(':') is > 0 and var colon ? _text[..colon] : null;

        /// <summary>
        /// Keeps any query and fragment, and decodes the rest of an opaque URI such as mailto:x;
        /// Android's getPath drops the query and fragment and gives null for opaque URIs.
        /// </summary>
        public string? Path
        {
            get
            {
                var rest = _text[(_text.IndexOf(':') + 1)..];
                if (rest.StartsWith("//"))
                {
                    var slash = rest.IndexOf('/', 2);
                    rest = slash < 0 ? "" : rest[slash..];
                }
                return System.Uri.UnescapeDataString(rest);
            }
        }

        public override string ToString() => _text;
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        S = 31,
        Tiramisu = 33,
        UpsideDownCake = 34,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => AndroidDevice.SdkInt;
        }
    }

    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object?> _values = [];

        /// <summary>
        /// A null key throws here, as Dictionary does, while Android's Bundle accepts null as a
        /// key.
        /// </summary>
        public bool ContainsKey(string? key) => _values.ContainsKey(key!);

        public object? Get(string? key) => _values.GetValueOrDefault(key!);

        internal void Put(string key, object? value) => _values[key] = value;
    }

    public sealed class ParcelFileDescriptor(Java.IO.FileDescriptor fileDescriptor) : Java.Lang.Object
    {
        public Java.IO.FileDescriptor FileDescriptor { get; } = fileDescriptor;
    }

    public static class SystemClock
    {
        public static long ElapsedRealtime() => Environment.TickCount64;
    }

    /// <summary>The main thread's message queue: one thread runs the posted work in order.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        readonly System.Collections.Concurrent.BlockingCollection<Action> _queue = [];

        /// <summary>
        /// The main looper's thread is a background thread named main, started the first time
        /// MainLooper is used, not the app's own main thread as on Android.
        /// </summary>
        Looper() => new Thread(() =>
        {
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                action();
            }
        }) { IsBackground = true, Name = "main" }.Start();

        public static Looper MainLooper { get; } = new();

        internal void Post(Action action) => _queue.Add(action);
    }

    public class Handler(Looper looper) : Java.Lang.Object
    {
        public bool Post(Action action)
        {
            looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            _ = Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => looper.Post(action));
            return true;
        }
    }
}

namespace Android.Provider
{
    public sealed class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";
    }

    public sealed class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}
