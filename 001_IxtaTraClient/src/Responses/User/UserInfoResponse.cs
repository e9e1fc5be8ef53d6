/*
 * Describes a user's profile with init-only properties that are fixed once the object is built.
 * Only the id and organization id are required. The aliases bind Avatar and
 * PushNotificationSettings to the Common model types.
 */
using Avatar = IxtaTra.Client.Models.Common.Avatar;
using PushNotificationSettings = IxtaTra.Client.Models.Common.PushNotificationSettings;

namespace IxtaTra.Client.Responses.User;

public sealed class UserInfoResponse
{
    public required string Id { get; init; }

    public required string OrganizationId { get; init; }
    public string? FirstName { get; init; }
    public string? LastName { get; init; }
    public string? FullName { get; init; }
    public Avatar? Avatar { get; init; }
    public string? Email { get; init; }
    public string? Username { get; init; }
    public OrganizationInfoResponse? Organization { get; init; }
    public string? PhoneNumber { get; init; }
    public string? Pronoun { get; init; }
    /// <summary>
    /// This flag cannot be null, so it reads false when it is not set.
    /// </summary>
    public bool IsAccountActive { get; init; }
    public PushNotificationSettings? PushNotificationSettings { get; init; }
}
