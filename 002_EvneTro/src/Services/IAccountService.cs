/*
 * Covers account setup and password operations, each asynchronous and cancellable, and each
 * reports its outcome as a dedicated result enum: email and passcode verification, onboarding,
 * activation and password change.
 */
using IxtaTra.Client.Requests;
using IxtaTra.Client.Requests.UserProfile;
using EvneTro.Models.UserProfile;
using EvneTro.Models;

namespace EvneTro.Services;

public interface IAccountService
{
    Task<VerifyAccountEmailResult> VerifyAccountEmailAsync(string email, CancellationToken cancellationToken = default);

    Task<VerifyAccountPasscodeResult> VerifyAccountPasscodeAsync(string email, string passcode, CancellationToken cancellationToken = default);

    Task<OnboardAccountResult> OnboardAccountAsync(string email, string passcode, CancellationToken cancellationToken = default);

    Task<SetupPasswordResult> ActivateAccountAsync(ActivateAccountRequest activationRequest, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes the user id separately from the request body.
    /// </summary>
    Task<ChangePasswordResult> ChangePasswordAsync(string userId, ChangePasswordRequest request, CancellationToken cancellationToken = default);
}
