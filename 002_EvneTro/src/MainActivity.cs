/*
 * Android launcher activity that sets up the status bar, a notification channel and Firebase push
 * handlers, and registers the device token with the backend when notification permission is known
 * to be granted. Permission state is kept in Preferences under one key: OnCreate reads it,
 * OnResume compares it with the live system state and rewrites it, and the permission result
 * callback sets it. Tokens from GetTokenAsync or the TokenChanged event both pass through
 * SendRegistrationRequest, which queues a deferred registration only while a user is logged in.
 * Touch dispatch records the down time so that a quick tap outside the focused view can dismiss
 * the soft keyboard.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using IxtaTra.Client.Models.Notifications;
using IxtaTra.Client.Models.User;
using EvneTro.Constants;
using EvneTro.Extensions;
using EvneTro.Handlers;
using EvneTro.I18n;
using EvneTro.PageModels;
using EvneTro.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Platform;
using MongoDB.Bson;
using Nalu;
using Plugin.Firebase.CloudMessaging;
using Plugin.Firebase.CloudMessaging.EventArgs;
using Sentry;
using LaunchMode = Android.Content.PM.LaunchMode;
using DevicePlatform = IxtaTra.Client.Models.Notifications.DevicePlatform;

namespace EvneTro
{
    /// <summary>
    /// SingleTop sends a relaunch of the activity that is already on top to OnNewIntent instead of
    /// a new instance, and the listed configuration changes are handled without recreating the
    /// activity.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.LayoutDirection | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
        /// <summary>
        /// Elapsed realtime in milliseconds of the last ACTION_DOWN, written by DispatchMotionDown
        /// and read by DispatchMotionUp to measure how long a tap lasted.
        /// </summary>
        private long _touchDownTime;
        // The messaging service lives as long as the process, so its handlers are attached once,
        // not again for each new activity.
        private static bool _firebaseHandlersAttached;
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            // Forces the light theme whatever the system night mode is.
            AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;
            SetStatusBarColor();
            CreateNotificationChannel();
            InitFirebaseNotificationHandlers();

            // On a cold start from a tapped notification, the FCM extras arrive in the launching
            // intent; while the activity is running they arrive through OnNewIntent instead.
            if (Intent is not null)
            {
                HandleIntent(Intent);
            }

            // If push notification access has been previously granted, register the device
            // for remote notifications.
            bool hasPreviouslyGrantedPermission = Preferences.Default.ContainsKey(PushNotificationsConfig.PushNotificationPermissionKey) &&
                                                  Preferences.Get(PushNotificationsConfig.PushNotificationPermissionKey, defaultValue: false);
            // On first launch the key is absent, so nothing is registered until permission is
            // granted through OnRequestPermissionsResult or detected in OnResume.
            if (hasPreviouslyGrantedPermission)
            {
                RegisterForRemoteNotifications();
            }

            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Android keeps an existing channel with the same ID, so running this on every create does
        /// not duplicate it. High importance allows heads-up display, and Private hides the content
        /// on a secure lock screen.
        /// </summary>
        private void CreateNotificationChannel()
        {
            using (var channel = new NotificationChannel(PushNotificationsConfig.ChannelId,
                PushNotificationsConfig.ChannelName, NotificationImportance.High))
            {
                channel.Description = PushNotificationsConfig.ChannelDescription;
                channel.LockscreenVisibility = NotificationVisibility.Private;
                var notificationManager = (NotificationManager)GetSystemService(NotificationService)!;
                notificationManager.CreateNotificationChannel(channel);
            }
        }

        /// <summary>
        /// Example: the stored flag is false, and the user enables notifications in Settings and
        /// returns, so the live check gives true, the device is registered and the flag becomes
        /// true. If the flag was already true, nothing is registered here. If the key is absent, it
        /// is only written.
        /// </summary>
        protected override void OnResume()
        {
            bool notificationsAreEnabled = AreNotificationsEnabled();

            // If push notification access has been previously denied and is now enabled,
            // this means that the app was resumed from the system Settings activity,
            // after granting permission to push notifications.
            bool hasPreviouslyDeniedPermission = Preferences.Default.ContainsKey(PushNotificationsConfig.PushNotificationPermissionKey) &&
                                                 Platform.CurrentActivity != null &&
                                                 !Preferences.Get(PushNotificationsConfig.PushNotificationPermissionKey, defaultValue: false);
            if (hasPreviouslyDeniedPermission && notificationsAreEnabled)
            {
                RegisterForRemoteNotifications();
            }

            // Update preference
            Preferences.Set(PushNotificationsConfig.PushNotificationPermissionKey, notificationsAreEnabled);

            base.OnResume();
        }

        protected override void OnNewIntent(Intent? intent)
        {
            if (intent is not null)
            {
                HandleIntent(intent);
            }

            base.OnNewIntent(intent);
        }

        /// <summary>
        /// Runs on every theme application, before the base class applies the theme.
        /// </summary>
        protected override void OnApplyThemeResource(Android.Content.Res.Resources.Theme? theme, int resId, bool first)
        {
            PatchedLabelMappings.ClearFontSizeCache();
            base.OnApplyThemeResource(theme, resId, first);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[]? permissions, [GeneratedEnum] Permission[]? grantResults)
        {
            // The base hands every result on to the permission requests that wait for it.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // The request code must match the one used wherever the notification permission is
            // requested.
            if (requestCode == PushNotificationsConfig.NotificationRequestCode)
            {
                // The list pattern matches only an array holding exactly one Granted entry; a null
                // or empty array, which occurs when the request is cancelled, or a denial stores
                // false.
                if (grantResults is [Permission.Granted])
                {
                    Preferences.Set(PushNotificationsConfig.PushNotificationPermissionKey, true);
                    RegisterForRemoteNotifications();

                    // A delay is needed to make sure the MainActivity is focused at this point
                    if (Looper.MainLooper != null)
                    {
                        // Runs 200 ms later on the main looper. The navigation task is not
                        // awaited, and nothing happens if the service cannot be resolved.
                        new Handler(Looper.MainLooper).PostDelayed(() =>
                        {
                            IPlatformApplication.Current?.Services
                                .GetService<INavigationService>()?.GoToAsync(Navigation.Relative().Push<PushNotificationSettingsPageModel>());
                        }, 200);
                    }
                }
                else
                {
                    Preferences.Set(PushNotificationsConfig.PushNotificationPermissionKey, false);
                }
            }
        }

        public override bool DispatchTouchEvent(MotionEvent? e)
        {
            // A null event has a null Action, so it falls to the default branch and goes straight
            // to the base.
            return e?.Action switch
            {
                MotionEventActions.Down => DispatchMotionDown(e),
                MotionEventActions.Up => DispatchMotionUp(e),
                _ => base.DispatchTouchEvent(e)
            };
        }

        /// <summary>
        /// Because this is async void and cannot be awaited, every failure, including a
        /// NullReferenceException when the messaging service cannot be resolved, is caught here and
        /// sent to Sentry. A blank token is skipped.
        /// </summary>
        public static async void RegisterForRemoteNotifications()
        {
            try
            {
                IFirebaseCloudMessaging? fcmCloudService = IPlatformApplication.Current?.Services.GetService<IFirebaseCloudMessaging>();
                string? token = await fcmCloudService!.GetTokenAsync();
                if (!string.IsNullOrWhiteSpace(token))
                {
                    SendRegistrationRequest(token);
                }
            }
            catch (Exception e)
            {
                IPlatformApplication.Current?.Services.GetService<ISentryClient>()?.CaptureException(e);
            }
        }

        private static void HandleIntent(Intent intent)
        {
            // Only intents that carry the FCM message id extra are passed on; all others are
            // ignored.
            if (intent.Extras?.ContainsKey("google.message_id") ?? false)
            {
                // This intent originated from FCM, so let the FCM plugin handle it.
                FirebaseCloudMessagingImplementation.OnNewIntent(intent);
            }
        }

        private bool DispatchMotionUp(MotionEvent? motionEvent)
        {
            // Focus is captured before dispatch, because dispatching the tap can move focus.
            var focused = CurrentFocus;
            bool handled = base.DispatchTouchEvent(motionEvent);

            // Workaround for cases where we failed to attach the handler to e.g. EditorHandler.
            // A single sustained tap cannot take more than 150 ms.
            if (focused == null || !handled || SystemClock.ElapsedRealtime() - _touchDownTime > 150)
            {
                // Example: a down at 1000 ms and an up at 1120 ms is 120 ms, so the check goes on;
                // an up at 1200 ms is 200 ms, so the event is returned unchanged.
                return handled;
            }

            // If we still have focus, then touch occurred outside of the boundaries of the element.
            // Since the handler didn't intercepted the focused view, dismiss the keyboard.
            // Adjust the coordinates since the handler works with absolute coordinates given the
            // MotionEvent is relative to the activity's root view, while the focused view location
            // is absolute.
            int[] viewBounds = new int[2];
            focused.GetLocationOnScreen(viewBounds);
            // Left and Top are relative to the parent, so this maps the screen point into the
            // parent's coordinates. Example: Left 20, view at screen x 50, RawX 60 gives x = 60 +
            // 20 − 50 = 30, which lies inside Left 20 to Right.
            float x = motionEvent!.RawX + focused.Left - viewBounds[0];
            float y = motionEvent.RawY + focused.Top - viewBounds[1];

            if (x < focused.Left || x > focused.Right || y < focused.Top || y > focused.Bottom)
            {
                // Check if the clicked view requires a soft keyboard dismissal.
                if (HideSoftInputOnTapHandlerMappings.RequiresKeyboardDismissal(focused))
                {
                    // The check is deferred past the current dispatch; if focus has moved to
                    // another view by then, the keyboard is left alone.
                    Task.Run(async () =>
                    {
                        await Task.Yield();
                        if (CurrentFocus == focused)
                        {
                            // Hiding the keyboard and clearing focus act on views, so they are
                            // marshalled back to the main thread.
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                HideSoftInputOnTapHandlerMappings.DismissKeyboard(focused);
                                focused.ClearFocus();
                            });
                        }
                    });
                }
            }

            return handled;
        }

        private bool DispatchMotionDown(MotionEvent? motionEvent)
        {
            // ElapsedRealtime is monotonic since boot, so changes to the wall clock cannot distort
            // the tap duration.
            _touchDownTime = SystemClock.ElapsedRealtime();
            return base.DispatchTouchEvent(motionEvent);
        }

        private void SetStatusBarColor()
        {
            // Fails fast instead of styling a missing window.
            var window = Window ?? throw new InvalidOperationException("Window cannot be null");
            window.SetStatusBarColor(Palette.PrimaryMainColor.ToPlatform());

            // needed in case theme has translucent status bars (e.g. non-gesture navigation setting)
            window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            // Use light status bar icons
            var controller = WindowCompat.GetInsetsController(window, window.DecorView);
            controller!.AppearanceLightStatusBars = false;
        }

        /// <summary>
        /// The await comes before the flag check, so if the validity check throws, no handlers are
        /// attached and the flag stays false, which lets a later OnCreate try again. Errors are
        /// reported to Sentry as in RegisterForRemoteNotifications.
        /// </summary>
        private static async void InitFirebaseNotificationHandlers()
        {
            try
            {
                IFirebaseCloudMessaging? fcmCloudService = IPlatformApplication.Current?.Services.GetService<IFirebaseCloudMessaging>();

                // Ensures that the required Firebase components are available.
                await fcmCloudService!.CheckIfValidAsync();
                if (_firebaseHandlersAttached)
                {
                    return;
                }

                _firebaseHandlersAttached = true;
                // A refreshed token is registered again through the same path as the initial
                // token.
                fcmCloudService.TokenChanged += (_, args) =>
                {
                    if (!string.IsNullOrWhiteSpace(args?.Token))
                    {
                        SendRegistrationRequest(args.Token);
                    }
                };
                fcmCloudService.NotificationReceived += (_, args) =>
                {
                };
                fcmCloudService.NotificationTapped += (_, args) =>
                {
                    var notification = args.Notification;
                    if (notification == null)
                    {
                        return;
                    }
                    // A tap is acted on only when a "type" and an "id" can be parsed and the body
                    // is not blank; anything else is ignored.
                    if (notification.TryGetNotificationType("type", out NotificationType notificationType) &&
                        notification.TryGetObjectId("id", out ObjectId id) &&
                        !string.IsNullOrWhiteSpace(notification.Body))
                    {
                        INotificationService? notificationService = IPlatformApplication.Current?.Services.GetService<INotificationService>();
                        if (notificationService != null)
                        {
                            // Store pending notif data in case no user is logged in.
                            // This will be processed upon login.
                            notificationService.PendingPushNotificationData =
                                new PushNotificationData(notificationType, id, notification.Body);

                            CurrentUserInfo? currentUser = IPlatformApplication.Current?.Services
                                .GetService<IAuthenticationService>()?.CurrentUser;
                            if (currentUser is not null)
                            {
                                // The pending data is processed at once only for a logged-in user.
                                // The returned task is not awaited.
                                notificationService.ProcessPendingPushNotificationAsync();
                            }
                        }
                    }
                };
                // Messaging errors are wrapped in DeviceRegistrationException so that they can be
                // told apart in Sentry.
                fcmCloudService.Error += (_, args) => IPlatformApplication.Current?.Services.GetService<ISentryClient>()?.CaptureException(
                    new DeviceRegistrationException(args.Message));
            }
            catch (Exception e)
            {
                IPlatformApplication.Current?.Services.GetService<ISentryClient>()?.CaptureException(e);
            }
        }

        /// <summary>
        /// The registration is queued through the deferred procedures, tied to the current user's
        /// id. If there is no authentication service, no logged-in user or no deferred procedure
        /// service, the token is dropped silently. EnqueueAsync is not awaited.
        /// </summary>
        private static void SendRegistrationRequest(string? token)
        {
            var registerUserDeviceInvocation = new RegisterUserDeviceInvocation()
            {
                DeviceToken = token,
                // Always android as this registration process is only ran on Android
                Platform = DevicePlatform.Android,
            };

            IAuthenticationService? authService = IPlatformApplication.Current?.Services.GetService<IAuthenticationService>();
            IDeferredProcedures? deferredProcedures = IPlatformApplication.Current?.Services.GetService<IDeferredProcedures>();
            if (authService != null)
            {
                if (authService.CurrentUser?.Id != null && deferredProcedures is not null)
                {
                    deferredProcedures.EnqueueAsync(new InvocationTrigger(registerUserDeviceInvocation, Texts.DeviceRegistrationOperation, authService.CurrentUser?.Id!));
                }
            }
        }

        private static bool AreNotificationsEnabled()
        {
            // From Android 13 (Tiramisu), posting notifications needs the POST_NOTIFICATIONS
            // runtime permission, so that permission is checked against the current activity.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu && Platform.CurrentActivity != null)
            {
                return ContextCompat.CheckSelfPermission(Platform.CurrentActivity, Android.Manifest.Permission.PostNotifications) == Permission.Granted;
            }

            // On older versions, or when no activity is current, the app-level notification toggle
            // is read instead.
            return AndroidX.Core.App.NotificationManagerCompat.From(global::Android.App.Application.Context).AreNotificationsEnabled();
        }
    }
}
