/*
 * Updates user profile info and push notification settings; profile updates return an
 * UpdateUserInfoResult, and settings updates return a bool.
 */
using EvneTro.Models.UserProfile;
using IxtaTra.Client.Requests.UserProfile;

namespace EvneTro.Services;

public interface IUserService
{
    Task<UpdateUserInfoResult> UpdateUserInfoAsync(UpdateUserInfoRequest request, CancellationToken cancellationToken = default);

    Task<bool> UpdatePushNotificationSettingsAsync(UpdatePushNotificationSettingsRequest request, CancellationToken cancellationToken = default);
}
