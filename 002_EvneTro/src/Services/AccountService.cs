using IxtaTra.Client.Clients;
using IxtaTra.Client.Requests.UserProfile;
using EvneTro.Models;
using EvneTro.Models.UserProfile;
using static EvneTro.Services.AuthenticationService;

namespace EvneTro.Services;

/// <summary>
/// Every method returns a result value and catches all exceptions, so callers branch on results
/// only.
/// </summary>
public sealed class AccountService(IUserClient userClient, IAuthClient authClient, IAuthenticationService authenticationService)
    : IAccountService
{
    public async Task<VerifyAccountEmailResult> VerifyAccountEmailAsync(string email, CancellationToken cancellationToken = default)
    {
        try
        {
            await userClient.VerifyAccountEmailAsync(new VerifyAccountEmailRequest(email), cancellationToken);
            return VerifyAccountEmailResult.Success;
        }
        catch (Exception ex)
        {
            // Example: an ApiException named "AlreadyActive" would map to a member of that name,
            // if the enum has one.
            return MapError(ex, VerifyAccountEmailResult.NetworkError, VerifyAccountEmailResult.FatalError);
        }
    }

    public async Task<VerifyAccountPasscodeResult> VerifyAccountPasscodeAsync(string email, string passcode, CancellationToken cancellationToken = default)
    {
        try
        {
            await userClient.VerifyAccountPasscodeAsync(new VerifyAccountPasscodeRequest(email, passcode), cancellationToken);
            return VerifyAccountPasscodeResult.Success;
        }
        catch (Exception ex)
        {
            return MapError(ex, VerifyAccountPasscodeResult.NetworkError, VerifyAccountPasscodeResult.FatalError);
        }
    }

    public async Task<OnboardAccountResult> OnboardAccountAsync(string email, string passcode, CancellationToken cancellationToken = default)
    {
        try
        {
            await userClient.OnboardAccountAsync(new OnboardUserRequest(email, passcode), cancellationToken);
            // A verified passcode gives the account its email, which ends onboarding.
            if (passcode.Length > 0)
            {
                // Refreshes CurrentUser so ShouldUserBeOnboarded reads the new Email. If this
                // fetch fails, an error is returned although the onboard call already went
                // through.
                await authenticationService.UpdateUserInfoAsync(await authClient.GetUserInfoAsync(cancellationToken), cancellationToken);
            }

            return OnboardAccountResult.Success;
        }
        catch (Exception ex)
        {
            return MapError(ex, OnboardAccountResult.NetworkError, OnboardAccountResult.FatalError);
        }
    }

    public async Task<SetupPasswordResult> ActivateAccountAsync(ActivateAccountRequest activationRequest, CancellationToken cancellationToken = default)
    {
        try
        {
            await userClient.ActivateAccountAsync(activationRequest, cancellationToken);
            return SetupPasswordResult.Success;
        }
        catch (Exception ex)
        {
            // Network failures map to FatalError too, so callers see no network result for
            // activation.
            return MapError(ex, SetupPasswordResult.FatalError, SetupPasswordResult.FatalError);
        }
    }

    public async Task<ChangePasswordResult> ChangePasswordAsync(string userId, ChangePasswordRequest request, CancellationToken cancellationToken = default)
    {
        try
        {
            await userClient.ChangePasswordAsync(userId, request, cancellationToken);
            return ChangePasswordResult.Success;
        }
        catch (Exception ex)
        {
            // Network failures map to FatalError here as well.
            return MapError(ex, ChangePasswordResult.FatalError, ChangePasswordResult.FatalError);
        }
    }
}
