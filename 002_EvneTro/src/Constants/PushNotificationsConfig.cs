/*
 * Push notification settings: a storage key for the permission state, a request code, and a
 * channel id. The channel name and description are read from Texts on each access instead of being
 * fixed once.
 */
using System.Diagnostics.CodeAnalysis;
using EvneTro.I18n;

namespace EvneTro.Constants;

public static class PushNotificationsConfig
{
    public const string PushNotificationPermissionKey = "PushNotificationPermission";
    public const int NotificationRequestCode = 1001;

    public const string ChannelId = "carecompanion_notifications";

    public static string ChannelName => Texts.NotificationsChannelName;
    public static string ChannelDescription => Texts.NotificationsChannelDescription;
}
