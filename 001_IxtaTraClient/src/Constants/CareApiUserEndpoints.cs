/*
 * Routes for account onboarding, verification, profile updates, and per-user associations and
 * password change.
 */
namespace IxtaTra.Client.Constants;

public static class CareApiUserEndpoints
{
    public const string VerifyAccountEmail = "/users/verify-account-email";
    public const string OnboardAccount = "/users/onboard";
    public const string VerifyAccountPasscode = "/users/verify-account-passcode";
    public const string ActivateAccount = "/users/activate-parent-account";
    public const string UpdateUserInfo = "/users";
    public const string PushNotificationSettings = "/users/push-notification-settings";

    /// <summary>
    /// Built by concatenation with the raw userId, so a null id yields /users//associations.
    /// </summary>
    public static string AssociatedProviders(string userId) =>
        "/users/" + userId + "/associations";

    public static string ChangePassword(string userId) =>
        "/users/" + userId + "/change-password";
}
