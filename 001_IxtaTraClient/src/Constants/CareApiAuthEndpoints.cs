/*
 * Holds the relative routes of the authentication API: constants plus one builder for the
 * password-reset submit route.
 */
namespace IxtaTra.Client.Constants;

public static class CareApiAuthEndpoints
{
    public const string RefreshToken = "/auth/refresh-token";
    public const string Login = "/auth/authenticate";
    public const string UserInfo = "/auth/authenticated-user-data";
    public const string ForgotPassword = "/auth/request-to-change-password";

    /// <summary>
    /// The code is interpolated without escaping, so it must already be URL-safe.
    /// </summary>
    public static string ForgotPasswordVerify(string verificationCode) =>
        $"/auth/request-to-change-password/{verificationCode}/submit";
}
