/*
 * Holds two on/off settings, for lesson assignment and journal update notifications.
 */
namespace IxtaTra.Client.Requests.UserProfile;

public record UpdatePushNotificationSettingsRequest(bool LessonAssignment, bool JournalUpdates);
