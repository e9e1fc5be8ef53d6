/*
 * Implements IUserClient by forwarding each account operation as one request through the injected
 * IApiConnector, with paths from CareApiUserEndpoints. Verification, onboarding, activation and
 * password change POST the caller's request and read no response. Profile and push-setting updates
 * PATCH and deserialize the returned UserInfoResponse. Associated providers are read with a GET
 * into a list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Requests;
using IxtaTra.Client.Requests.UserProfile;
using IxtaTra.Client.Responses.User;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public sealed class UserClient : IUserClient
{
    /// <summary>
    /// The only dependency; it is assigned in the constructor and shared by every call.
    /// </summary>
    readonly IApiConnector _client;

    public UserClient(IApiConnector client)
    {
        _client = client;
    }

    public Task VerifyAccountEmailAsync(VerifyAccountEmailRequest request, CancellationToken cancellationToken = default)
    {
        // Request objects go to the connector as given, with no null check here.
        return _client.PostAsync(CareApiUserEndpoints.VerifyAccountEmail, request, cancellationToken);
    }
    public Task OnboardAccountAsync(OnboardUserRequest request, CancellationToken cancellationToken = default)
    {
        return _client.PostAsync(CareApiUserEndpoints.OnboardAccount, request, cancellationToken);
    }

    public Task VerifyAccountPasscodeAsync(VerifyAccountPasscodeRequest request, CancellationToken cancellationToken = default)
    {
        return _client.PostAsync(CareApiUserEndpoints.VerifyAccountPasscode, request, cancellationToken);
    }

    public Task ActivateAccountAsync(ActivateAccountRequest request, CancellationToken cancellationToken = default)
    {
        return _client.PostAsync(CareApiUserEndpoints.ActivateAccount, request, cancellationToken);
    }
    
    public Task<List<UserInfoResponse>> GetAssociatedProvidersAsync(string userId, CancellationToken cancellationToken = default)
    {
        // The endpoint builder puts the user id into the path, and the response is read as a list
        // of UserInfoResponse.
        return _client.GetAsync<List<UserInfoResponse>>(CareApiUserEndpoints.AssociatedProviders(userId), cancellationToken);
    }
    
    public Task<UserInfoResponse> UpdateUserInfoAsync(UpdateUserInfoRequest request, CancellationToken cancellationToken = default)
    {
        return _client.PatchAsync<UpdateUserInfoRequest, UserInfoResponse>(CareApiUserEndpoints.UpdateUserInfo, request, cancellationToken);
    }
    
    public Task ChangePasswordAsync(string userId, ChangePasswordRequest request, CancellationToken cancellationToken = default)
    {
        // Unlike UpdateUserInfoAsync, this takes the user id explicitly and puts it in the path.
        return _client.PostAsync(CareApiUserEndpoints.ChangePassword(userId), request, cancellationToken);
    }
    
    public Task<UserInfoResponse> UpdatePushNotificationSettingsAsync(UpdatePushNotificationSettingsRequest request, CancellationToken cancellationToken = default)
    {
        // Returns the UserInfoResponse deserialized from the PATCH response.
        return _client.PatchAsync<UpdatePushNotificationSettingsRequest, UserInfoResponse>(CareApiUserEndpoints.PushNotificationSettings, request, cancellationToken);
    }
}
