/*
 * Holds the required, read-only list of UserNotification items that a notifications response
 * carries.
 */
using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.Notifications;

namespace IxtaTra.Client.Responses.Notifications;

[ExcludeFromCodeCoverage]
public class NotificationsResponse
{
    public required IReadOnlyList<UserNotification> Notifications { get; set; }
}
