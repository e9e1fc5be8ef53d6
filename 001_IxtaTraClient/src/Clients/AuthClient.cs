/*
 * Wraps the authentication endpoints as one-line calls on the injected connector. Each call pairs
 * a route from CareApiAuthEndpoints with a request and response type. The class keeps no state
 * besides the connector, so any token or header handling has to happen in the connector.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Requests;
using IxtaTra.Client.Requests.UserProfile;
using IxtaTra.Client.Responses;
using IxtaTra.Client.Responses.User;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public sealed class AuthClient : IAuthClient
{
    private IApiConnector _apiConnector;

    public AuthClient(IApiConnector client)
    {
        _apiConnector = client;
    }

    public Task<LoginResponse> LoginAsync(
        LoginRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.PostAsync<LoginRequest, LoginResponse>(
        CareApiAuthEndpoints.Login, request, cancellationToken
    );

    /// <summary>
    /// Sends the shared EmptyRequest instance because the typed POST overload takes a body; the
    /// refresh carries no caller data.
    /// </summary>
    public Task<RefreshTokenResponse> RefreshTokenAsync(
        CancellationToken cancellationToken = default
    ) => _apiConnector.PostAsync<EmptyRequest, RefreshTokenResponse>(
        CareApiAuthEndpoints.RefreshToken, EmptyRequest.Instance, cancellationToken
    );

    public Task<UserInfoResponse> GetUserInfoAsync(
        CancellationToken cancellationToken = default
    ) => _apiConnector.GetAsync<UserInfoResponse>(
        CareApiAuthEndpoints.UserInfo, cancellationToken
    );

    /// <summary>
    /// Returns a plain Task, so no response type is read here.
    /// </summary>
    public Task ForgotPasswordAsync(
        ForgotPasswordRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.PostAsync(
        CareApiAuthEndpoints.ForgotPassword, request, cancellationToken
    );

    /// <summary>
    /// The verification code goes into the URL path, not the body: code abc gives
    /// /auth/request-to-change-password/abc/submit.
    /// </summary>
    public Task ForgotPasswordVerifyAsync(
        string verificationCode,
        ForgotPasswordVerifyRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.PostAsync(
        CareApiAuthEndpoints.ForgotPasswordVerify(verificationCode), request, cancellationToken
    );
}
