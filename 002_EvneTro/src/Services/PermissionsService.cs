/*
 * Checks and requests Android runtime permissions for push notifications, photos and the camera,
 * and opens this app's page in system settings. For push notifications on Android 13 (Tiramisu)
 * and later, it checks POST_NOTIFICATIONS, records the outcome under a preferences key and asks
 * the notification service to register. Below Android 13 it registers straight away. The photo and
 * camera checks share one pattern: Granted or Limited returns true, Denied or Restricted asks
 * again only when Android shows no rationale and otherwise shows an alert, and any other status
 * asks directly.
 */
using Android;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using EvneTro.Constants;
using EvneTro.I18n;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Devices;
using PermissionStatus = Microsoft.Maui.ApplicationModel.PermissionStatus;

namespace EvneTro.Services
{
    public class PermissionsService : IPermissionsService
    {
        private IConnectivity _connectivity;
        private INotificationService _notificationService;
        private IPreferences _preferences;

        public PermissionsService(IConnectivity connectivity, INotificationService notificationService, IPreferences preferences)
        {
            _connectivity = connectivity;
            _notificationService = notificationService;
            _preferences = preferences;
        }

        /// <summary>
        /// Returns already-completed tasks. When a system request is shown, its answer arrives
        /// later through the activity under NotificationRequestCode, so false here means only "not
        /// granted yet".
        /// </summary>
        public Task<bool> EnsurePushNotificationPermissionsAsync()
        {
            var context = Platform.CurrentActivity;
            if (context == null) return Task.FromResult(false);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                if (ContextCompat.CheckSelfPermission(context, Manifest.Permission.PostNotifications) ==
                    Permission.Granted)
                {
                    // Registration runs here only when the key exists and holds false, meaning an
                    // earlier call recorded a denial and the user has since granted the
                    // permission. With no key stored, nothing registers at this point.
                    if (_preferences.ContainsKey(PushNotificationsConfig.PushNotificationPermissionKey) && !_preferences.Get(PushNotificationsConfig.PushNotificationPermissionKey, false))
                        _notificationService.RegisterForRemoteNotifications();
                    
                    Preferences.Set(PushNotificationsConfig.PushNotificationPermissionKey, true);

                    return Task.FromResult(true);
                }

                // A rationale is offered after an earlier denial. With the key already stored,
                // this is treated as a denial: false is saved and no new request is made.
                if (ActivityCompat.ShouldShowRequestPermissionRationale(Platform.CurrentActivity,
                        Manifest.Permission.PostNotifications) && Preferences.ContainsKey(PushNotificationsConfig.PushNotificationPermissionKey))
                {
                    Preferences.Set(PushNotificationsConfig.PushNotificationPermissionKey, false);
                    return Task.FromResult(false);
                }
                
                // The system request is shown only while online. Offline, the method returns false
                // without prompting.
                if (_connectivity.NetworkAccess == NetworkAccess.Internet)
                    ActivityCompat.RequestPermissions(Platform.CurrentActivity, new string[]
                    {
                        Manifest.Permission.PostNotifications
                    }, PushNotificationsConfig.NotificationRequestCode);

                return Task.FromResult(false);
            }

            // Android versions below 13 need no runtime permission for notifications, so
            // registration happens unconditionally.
            Preferences.Set(PushNotificationsConfig.PushNotificationPermissionKey, true);
            _notificationService.RegisterForRemoteNotifications();
            return Task.FromResult(true);
        }

        public void OpenSettings()
        {
            // Opens this app's details screen in system settings. With no current activity, the
            // URI becomes just "package:" and StartActivity is skipped by the null-conditional
            // call.
            using var intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
            intent.AddFlags(ActivityFlags.NewTask);
            var packageName = Platform.CurrentActivity?.PackageName;
            var uri = Android.Net.Uri.Parse("package:" + packageName);
            intent.SetData(uri);
            Platform.CurrentActivity?.StartActivity(intent);
        }
        
        /// <summary>
        /// We need to check if we have .READ_MEDIA_IMAGES and .READ_MEDIA_VIDEO permissions since we need access to media files
        /// </summary>
        public async Task<bool> EnsureMediaPermissionsAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Photos>();

            switch (status)
            {
                case PermissionStatus.Granted:
                case PermissionStatus.Limited:
                    return true;
                case PermissionStatus.Denied:
                case PermissionStatus.Restricted:
                    // On Android, Denied with no rationale leads to asking again. For example,
                    // Denied with a rationale shown skips the request, shows the alert below and
                    // returns false.
                    if (DeviceInfo.Platform == DevicePlatform.Android && !Permissions.ShouldShowRationale<Permissions.Photos>())
                    {
                        var result = await Permissions.RequestAsync<Permissions.Photos>();
                        if (result == PermissionStatus.Granted || result == PermissionStatus.Limited)
                            return true;
                        // Leaving the switch here falls through to the final return false.
                        break;
                    }

                    await Application.Current?.MainPage?.DisplayAlert(Texts.PhotosAccessRequired,
                        Texts.PhotosAccessPermissionDescription,
                        Texts.Ok);
                    return false;
                default:
                {
                    // Covers the remaining statuses, such as Unknown and Disabled, by asking
                    // directly.
                    var result = await Permissions.RequestAsync<Permissions.Photos>();
                    if (result == PermissionStatus.Granted || result == PermissionStatus.Limited)
                        return true;
                    break;
                }
            }

            return false;
        }
        
        /// <summary>
        /// We need to check if we have CAMERA permissions since we need access to camera
        /// </summary>
        public async Task<bool> EnsureCameraPermissionsAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();

            switch (status)
            {
                case PermissionStatus.Granted:
                case PermissionStatus.Limited:
                    return true;
                case PermissionStatus.Denied:
                case PermissionStatus.Restricted:
                    // Same flow as the media check: ask again only when Android offers no
                    // rationale, otherwise explain through an alert and return false.
                    if (DeviceInfo.Platform == DevicePlatform.Android && !Permissions.ShouldShowRationale<Permissions.Camera>())
                    {
                        var result = await Permissions.RequestAsync<Permissions.Camera>();
                        if (result == PermissionStatus.Granted || result == PermissionStatus.Limited)
                            return true;
                        break;
                    }

                    await Application.Current?.MainPage?.DisplayAlert(Texts.CameraAccessRequired,
                        Texts.CameraAccessPermissionDescription,
                        Texts.Ok);
                    return false;
                default:
                {
                    var result = await Permissions.RequestAsync<Permissions.Camera>();
                    if (result == PermissionStatus.Granted || result == PermissionStatus.Limited)
                        return true;
                    break;
                }
            }

            return false;
        }
    }
}
