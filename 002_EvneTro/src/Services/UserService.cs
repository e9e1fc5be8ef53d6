/*
 * Sends profile and push setting changes to the server and, on success, passes the returned user
 * to the authentication service. Each failure is reported to Sentry before a result is returned.
 */
using IxtaTra.Client.Clients;
using IxtaTra.Client.Requests.UserProfile;
using EvneTro.Models.UserProfile;

namespace EvneTro.Services;

/// <summary>
/// A successful change replaces the signed-in user with the server's copy.
/// </summary>
public sealed class UserService(IUserClient userClient, IAuthenticationService authenticationService, IHub sentryHub) : IUserService
{
    public async Task<UpdateUserInfoResult> UpdateUserInfoAsync(UpdateUserInfoRequest request, CancellationToken cancellationToken = default)
    {
        try
        {
            var user = await userClient.UpdateUserInfoAsync(request, cancellationToken);
            // Runs only after the server call succeeds. An exception here is handled by the same
            // catch.
            await authenticationService.UpdateUserInfoAsync(user, cancellationToken);
            return UpdateUserInfoResult.Success;
        }
        catch (Exception ex)
        {
            sentryHub.CaptureException(ex);
            // Every exception is passed to MapError, with FatalError given for both of its result
            // arguments.
            return AuthenticationService.MapError(ex, UpdateUserInfoResult.FatalError, UpdateUserInfoResult.FatalError);
        }
    }

    public async Task<bool> UpdatePushNotificationSettingsAsync(UpdatePushNotificationSettingsRequest request, CancellationToken cancellationToken = default)
    {
        try
        {
            var user = await userClient.UpdatePushNotificationSettingsAsync(request, cancellationToken);
            await authenticationService.UpdateUserInfoAsync(user, cancellationToken);
            return true;
        }
        catch (Exception ex)
        {
            sentryHub.CaptureException(ex);
            // A failure in either call becomes false.
            return false;
        }
    }
}
