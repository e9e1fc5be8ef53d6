/*
 * Contract for authentication calls: logging in, refreshing the token, reading the current user's
 * info, and a two-step forgot-password flow.
 */
using System.Threading;
using System.Threading.Tasks;

using IxtaTra.Client.Requests;
using IxtaTra.Client.Responses;
using IxtaTra.Client.Responses.User;

namespace IxtaTra.Client.Clients;

public interface IAuthClient
{
    Task<LoginResponse> LoginAsync(LoginRequest request, CancellationToken cancellationToken = default);
    Task<RefreshTokenResponse> RefreshTokenAsync(CancellationToken cancellationToken = default);
    Task<UserInfoResponse> GetUserInfoAsync(CancellationToken cancellationToken = default);
    Task ForgotPasswordAsync(Requests.UserProfile.ForgotPasswordRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// The verification code comes as its own argument, separate from the verify request body.
    /// </summary>
    Task ForgotPasswordVerifyAsync(string verificationCode, Requests.UserProfile.ForgotPasswordVerifyRequest request, CancellationToken cancellationToken = default);
}
