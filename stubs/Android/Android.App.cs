// Stands in for Mono.Android's Android.App and Android.Views and for the AndroidX activity, core and appcompat
// bindings: the application context, activities driven through their lifecycle entry points, activity results
// answered by StandIn.SystemUi, runtime permissions answered by StandIn.AndroidDevice, notification channels,
// the window and its views, and touch events.
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using StandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute;

    public class Application : Context
    {
        /// <summary>
        /// Here Context is a separate Application made by this stub, not the application object the
        /// host creates and calls OnCreate on; on Android it is the running application's context.
        /// </summary>
        public static Context Context { get; } = new Application();

        /// <summary>Called by the system (here: the host or a test) when the process starts.</summary>
        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        private bool _stopped;

        public Activity() => Window = new Window(this);

        public Intent? Intent { get; set; }

        public Window? Window { get; }

        public View? CurrentFocus { get; internal set; }

        /// <summary>Lifecycle entry points, called by the system (here: the host or a test).</summary>
        public void PerformCreate(Bundle? savedInstanceState)
        {
            AndroidDevice.CurrentActivity = this;
            OnApplyThemeResource(new Resources.Theme(), 0, true);
            OnCreate(savedInstanceState);
        }

        public void PerformResume()
        {
            AndroidDevice.CurrentActivity = this;
            if (_stopped)
            {
                _stopped = false;
                OnRestart();
            }

            OnResume();
        }

        public void PerformPause() => OnPause();

        public void PerformStop()
        {
            _stopped = true;
            OnStop();
        }

        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        protected virtual void OnCreate(Bundle? savedInstanceState) { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnStop() { }

        protected virtual void OnRestart() { }

        protected virtual void OnNewIntent(Intent? intent) { }

        protected virtual void OnApplyThemeResource(Resources.Theme? theme, int resid, bool first) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[]? permissions, Permission[]? grantResults) { }

        /// <summary>
        /// This stub reports any non-null event as handled while a window exists, without passing
        /// it to a view; Android dispatches it through the window and returns whether something
        /// consumed it.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent? ev) => ev is not null && Window?.DecorView is not null;
    }

    public enum NotificationImportance
    {
        Low = 2,
        Default = 3,
        High = 4,
    }

    public enum NotificationVisibility
    {
        Secret = -1,
        Private = 0,
        Public = 1,
    }

    public sealed class NotificationChannel(string id, string name, NotificationImportance importance) : Java.Lang.Object
    {
        public string Id { get; } = id;
        public string Name { get; } = name;
        public NotificationImportance Importance { get; } = importance;
        public string? Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
    }

    public sealed class NotificationManager : Java.Lang.Object
    {
        readonly List<NotificationChannel> _channels = [];

        internal NotificationManager() { }

        public IList<NotificationChannel> NotificationChannels { get { lock (_channels) return [.. _channels]; } }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_channels)
            {
                // Here a channel with an existing id replaces the old one whole; Android keeps the
                // existing channel and updates only a few fields, such as its name and
                // description.
                _channels.RemoveAll(c => c.Id == channel.Id);
                _channels.Add(channel);
            }
        }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        TranslucentStatus = 0x04000000,
        DrawsSystemBarBackgrounds = int.MinValue,
    }

    public sealed class Window : Java.Lang.Object
    {
        internal Window(Context context) => DecorView = new View(context);

        public View DecorView { get; }
        public WindowManagerFlags Flags { get; private set; }
        public Android.Graphics.Color StatusBarColor { get; private set; }
        internal AndroidX.Core.View.WindowInsetsControllerCompat InsetsController { get; } = new();

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }

    public class View(Context context) : Java.Lang.Object
    {
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }

        public void Layout(int l, int t, int r, int b) => (Left, Top, Right, Bottom) = (l, t, r, b);

        /// <summary>
        /// This stub gives Left and Top as the screen position, ignoring parents and the window;
        /// Android adds those offsets.
        /// </summary>
        public void GetLocationOnScreen(int[] outLocation) => (outLocation[0], outLocation[1]) = (Left, Top);

        /// <summary>
        /// Here focus is always taken and true is returned; Android refuses focus to a view that
        /// can't be focused.
        /// </summary>
        public bool RequestFocus()
        {
            if (context is Android.App.Activity activity)
            {
                activity.CurrentFocus = this;
            }
            return true;
        }

        public void ClearFocus()
        {
            if (context is Android.App.Activity activity && activity.CurrentFocus == this)
            {
                activity.CurrentFocus = null;
            }
        }
    }

    public sealed class Surface : Java.Lang.Object;

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        MotionEvent(MotionEventActions action, float x, float y) => (Action, RawX, RawY) = (action, x, y);

        /// <summary>
        /// This stub ignores downTime, eventTime and metaState.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new(action, x, y);

        public MotionEventActions Action { get; }
        public float RawX { get; }
        public float RawY { get; }
    }
}

namespace AndroidX.Activity
{
    public class ComponentActivity : Android.App.Activity
    {
        public ComponentActivity() => ActivityResultRegistry = new(this);

        public AndroidX.Activity.Result.ActivityResultRegistry ActivityResultRegistry { get; }
    }
}

namespace AndroidX.Activity.Result
{
    public interface IActivityResultCallback : Android.Runtime.IJavaObject
    {
        void OnActivityResult(Java.Lang.Object? result);
    }

    public sealed class ActivityResult(int resultCode, Intent? data) : Java.Lang.Object
    {
        public int ResultCode { get; } = resultCode;
        public Intent? Data { get; } = data;
    }

    /// <summary>Keeps one callback per key (the latest registration wins) and delivers results on the main looper.</summary>
    public sealed class ActivityResultRegistry : Java.Lang.Object
    {
        readonly Dictionary<string, IActivityResultCallback> _callbacks = [];

        internal ActivityResultRegistry(ComponentActivity activity) { }

        public ActivityResultLauncher Register(string key, Contract.ActivityResultContract contract, IActivityResultCallback callback)
        {
            lock (_callbacks) _callbacks[key] = callback;
            return new ActivityResultLauncher(this, key, contract);
        }

        internal void Dispatch(string key, Java.Lang.Object? result) => Looper.MainLooper.Post(() =>
        {
            IActivityResultCallback? callback;
            lock (_callbacks) callback = _callbacks.GetValueOrDefault(key);
            callback?.OnActivityResult(result);
        });
    }

    public sealed class ActivityResultLauncher : Java.Lang.Object
    {
        readonly ActivityResultRegistry _registry;
        readonly string _key;
        readonly Contract.ActivityResultContract _contract;

        internal ActivityResultLauncher(ActivityResultRegistry registry, string key, Contract.ActivityResultContract contract) =>
            (_registry, _key, _contract) = (registry, key, contract);

        public void Launch(Java.Lang.Object? input)
        {
            var answer = SystemUi.Answer(_contract.CreateIntent(input));
            _registry.Dispatch(_key, _contract.ParseResult(answer.ResultCode, answer.Data));
        }
    }
}

namespace AndroidX.Activity.Result.Contract
{
    public abstract class ActivityResultContract : Java.Lang.Object
    {
        internal abstract Intent CreateIntent(Java.Lang.Object? input);

        internal abstract Java.Lang.Object? ParseResult(int resultCode, Intent? intent);
    }

    public static class ActivityResultContracts
    {
        public sealed class StartActivityForResult : ActivityResultContract
        {
            internal override Intent CreateIntent(Java.Lang.Object? input) => (Intent)input!;

            internal override Java.Lang.Object? ParseResult(int resultCode, Intent? intent) => new ActivityResult(resultCode, intent);
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public sealed class AppCompatDelegate
    {
        public const int ModeNightNo = 1;

        public static int DefaultNightMode { get; set; } = -1;
    }

    public class AppCompatActivity : AndroidX.Activity.ComponentActivity;
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) =>
            AndroidDevice.ShouldShowRationale(permission);

        /// <summary>The permission dialog answers as AndroidDevice is set; the result reaches the activity on the main looper.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            var results = permissions.Select(AndroidDevice.AskUser).ToArray();
            Looper.MainLooper.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }

    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat() { }

        /// <summary>
        /// The context is ignored, and a new instance is returned on each call.
        /// </summary>
        public static NotificationManagerCompat From(Context context) => new();

        public bool AreNotificationsEnabled() =>
            AndroidDevice.SdkInt < BuildVersionCodes.Tiramisu || AndroidDevice.IsGranted(Android.Manifest.Permission.PostNotifications);
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            AndroidDevice.IsGranted(permission) ? Permission.Granted : Permission.Denied;
    }

    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri? GetUriForFile(Context context, string authority, Java.IO.File file) =>
            AndroidDevice.ContentResolver.Publish(file.AbsolutePath, authority);
    }
}

namespace AndroidX.Core.View
{
    public static class WindowCompat
    {
        public static WindowInsetsControllerCompat? GetInsetsController(Window window, Android.Views.View view) => window.InsetsController;
    }

    public sealed class WindowInsetsControllerCompat : Java.Lang.Object
    {
        public bool AppearanceLightStatusBars { get; set; }
    }
}
