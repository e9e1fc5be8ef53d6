namespace IxtaTra.Client.Models.Common;

/// <summary>
/// Each flag turns one kind of push notification on or off; record struct equality compares both.
/// </summary>
public readonly record struct PushNotificationSettings(bool LessonAssignment, bool JournalUpdates);
