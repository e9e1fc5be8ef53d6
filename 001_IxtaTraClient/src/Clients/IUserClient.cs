/*
 * Contract for user account calls: email and passcode verification, onboarding, activation,
 * associated providers, profile updates, password change and push-notification settings.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using IxtaTra.Client.Requests;
using IxtaTra.Client.Requests.UserProfile;
using IxtaTra.Client.Responses.User;

namespace IxtaTra.Client.Clients;

public interface IUserClient{
    Task VerifyAccountEmailAsync(VerifyAccountEmailRequest request,CancellationToken cancellationToken = default);
    Task OnboardAccountAsync(OnboardUserRequest request, CancellationToken cancellationToken = default);
    Task VerifyAccountPasscodeAsync(VerifyAccountPasscodeRequest request, CancellationToken cancellationToken = default);
    Task ActivateAccountAsync(ActivateAccountRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns a list of user infos for the given user id; UserClient reads it with a GET.
    /// </summary>
    Task<List<UserInfoResponse>> GetAssociatedProvidersAsync(string userId, CancellationToken cancellationToken = default);
    Task<UserInfoResponse> UpdateUserInfoAsync(UpdateUserInfoRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// The user id goes into the endpoint path, and UserClient POSTs the request body.
    /// </summary>
    Task ChangePasswordAsync(string userId, ChangePasswordRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns the updated user info, as UpdateUserInfoAsync does.
    /// </summary>
    Task<UserInfoResponse> UpdatePushNotificationSettingsAsync(UpdatePushNotificationSettingsRequest request, CancellationToken cancellationToken = default);
}
