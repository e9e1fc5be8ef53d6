/*
 * Extends UserInfo with account contact details, an active flag and optional push notification
 * settings, all set only at initialization.
 */
using IxtaTra.Client.Models.Common;
using IxtaTra.Client.Responses.User;

namespace IxtaTra.Client.Models.User;

public record CurrentUserInfo : UserInfo
{
    public string Username { get; init; }
    public string Email { get; init; }
    public string OrganizationName { get; init; }
    public string PhoneNumber { get; init; }
    public string Pronoun { get; init; }
    public bool IsAccountActive { get; init; }
    public PushNotificationSettings? PushNotificationSettings { get; init; }
}
