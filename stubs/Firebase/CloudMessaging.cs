// Stands in for Plugin.Firebase.CloudMessaging: the token and its changes, and notifications that arrive while the app runs
// or that the user taps in the system tray.
using System.Collections.Concurrent;
using Android.Content;
using Firebase.Messaging;
using Plugin.Firebase.CloudMessaging.EventArgs;

namespace Plugin.Firebase.CloudMessaging
{
    public sealed class FCMNotification(string? title, string? body, IReadOnlyDictionary<string, string>? data = null)
    {
        public string? Title { get; } = title;
        public string? Body { get; } = body;
        public IReadOnlyDictionary<string, string> Data { get; } = data ?? new Dictionary<string, string>();
    }

    public interface IFirebaseCloudMessaging
    {
        event EventHandler<FCMTokenChangedEventArgs> TokenChanged;
        event EventHandler<FCMNotificationReceivedEventArgs> NotificationReceived;
        event EventHandler<FCMNotificationTappedEventArgs> NotificationTapped;
        event EventHandler<FCMErrorEventArgs> Error;

        Task CheckIfValidAsync();

        Task<string> GetTokenAsync();
    }

    public static class CrossFirebaseCloudMessaging
    {
        public static IFirebaseCloudMessaging Current => FirebaseCloudMessagingImplementation.Instance;
    }

    public sealed class FirebaseCloudMessagingImplementation : IFirebaseCloudMessaging
    {
        private const string MessageIdExtra = "google.message_id";

        private readonly ConcurrentDictionary<string, FCMNotification> _tray = new();

        private FirebaseCloudMessagingImplementation() =>
            FirebaseMessaging.Instance.NewToken += token => TokenChanged?.Invoke(this, new FCMTokenChangedEventArgs(token));

        public static FirebaseCloudMessagingImplementation Instance { get; } = new();

        public event EventHandler<FCMTokenChangedEventArgs>? TokenChanged;
        public event EventHandler<FCMNotificationReceivedEventArgs>? NotificationReceived;
        public event EventHandler<FCMNotificationTappedEventArgs>? NotificationTapped;
        public event EventHandler<FCMErrorEventArgs>? Error;

        public Task CheckIfValidAsync() => Task.CompletedTask;

        /// <summary>The token arrives later on the main thread, as the push service's answer does.</summary>
        public Task<string> GetTokenAsync()
        {
            var token = new TaskCompletionSource<string>();
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => token.SetResult(FirebaseMessaging.Instance.GetToken()));
            return token.Task;
        }

        /// <summary>Hands on an intent that the system delivers when the user taps a notification in the tray.</summary>
        public static void OnNewIntent(Intent intent)
        {
            if (intent.Extras?.Get(MessageIdExtra) is string messageId && Instance._tray.TryRemove(messageId, out var notification))
            {
                Instance.NotificationTapped?.Invoke(Instance, new FCMNotificationTappedEventArgs(notification));
            }
        }

        /// <summary>The push service delivers a notification while the app is in the foreground.</summary>
        public void Receive(FCMNotification notification) =>
            NotificationReceived?.Invoke(this, new FCMNotificationReceivedEventArgs(notification));

        /// <summary>
        /// The push service shows a notification in the system tray; returns the intent that the system starts the
        /// app's activity with when the user taps it.
        /// </summary>
        public Intent ShowInTray(FCMNotification notification)
        {
            var messageId = Guid.NewGuid().ToString("N");
            _tray[messageId] = notification;
            var intent = new Intent().PutExtra(MessageIdExtra, messageId);
            foreach (var (key, value) in notification.Data)
            {
                intent.PutExtra(key, value);
            }

            return intent;
        }

        /// <summary>The push service reports a failure, such as a registration it could not complete.</summary>
        public void Fail(string message) => Error?.Invoke(this, new FCMErrorEventArgs(message));
    }
}

namespace Plugin.Firebase.CloudMessaging.EventArgs
{
    public sealed class FCMTokenChangedEventArgs(string token) : System.EventArgs
    {
        public string Token { get; } = token;
    }

    public sealed class FCMNotificationReceivedEventArgs(FCMNotification notification) : System.EventArgs
    {
        public FCMNotification Notification { get; } = notification;
    }

    public sealed class FCMNotificationTappedEventArgs(FCMNotification notification) : System.EventArgs
    {
        public FCMNotification Notification { get; } = notification;
    }

    public sealed class FCMErrorEventArgs(string message) : System.EventArgs
    {
        public string Message { get; } = message;
    }
}
