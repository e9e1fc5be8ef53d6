/*
 * Handles the user session on top of IAuthenticationState: initialization, login,
 * reauthentication, logout, password recovery and refreshing stored user info. Login and password
 * calls report outcomes through result enums, while ReauthenticateAsync reports only success or
 * failure as a bool.
 */
using IxtaTra.Client.Requests;
using IxtaTra.Client.Requests.UserProfile;
using IxtaTra.Client.Models.User;
using IxtaTra.Client.Responses.User;
using EvneTro.Models;
using EvneTro.Models.UserProfile;

namespace EvneTro.Services;

public interface IAuthenticationService : IAuthenticationState
{
    Task<bool> ReauthenticateAsync(CancellationToken cancellationToken = default);

    Task<LoginResult> LoginAsync(LoginRequest loginRequest, CancellationToken cancellationToken = default);

    Task<ForgotPasswordResult> ForgotPasswordAsync(string email, CancellationToken cancellationToken = default);

    Task<ForgotPasswordVerifyResult> ForgotPasswordVerifyAsync(string verificationCode, ForgotPasswordVerifyRequest request, CancellationToken cancellationToken = default);

    Task UpdateUserInfoAsync(UserInfoResponse user, CancellationToken cancellationToken = default);

    Task UpdateUserInfoAsync(CurrentUserInfo userInfo, CancellationToken cancellationToken = default);

    Task InitializeAsync();

    void Logout();

    /// <summary>
    /// Synchronously checks whether the user should still go through onboarding.
    /// </summary>
    bool ShouldUserBeOnboarded();
}
