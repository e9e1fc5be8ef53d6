/*
 * Password form page model shared by three flows: first-time account activation, reset after a
 * forgotten password, and a password change while signed in. OnEnteringAsync stores the intent and
 * sets the titles, the labels and whether the current password is asked for. The submit command
 * checks that both entries match, then calls the service for the stored flow. Each result maps to
 * a field error, a toast or navigation: after activation or reset the page is replaced by the
 * success page, while a change shows a toast and pops.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxtaTra.Client.Requests.UserProfile;
using EvneTro.I18n;
using EvneTro.Models;
using EvneTro.Models.UserProfile;
using EvneTro.Services;
using EvneTro.ViewModels;
using Nalu;

namespace EvneTro.PageModels.UserProfile;

public sealed partial class SetupPasswordPageModel : ObservableObject, IEnteringAware<SetupPasswordIntent>
{
    private readonly INavigationService _navigationService;
    private readonly IAccountService _accountService;
    private readonly IAuthenticationService _authenticationService;
    private readonly IToastService _toastService;
    /// <summary>
    /// Set by OnEnteringAsync. The submit command reads its Flow, email and code, so it must not
    /// run before the page is entered.
    /// </summary>
    private SetupPasswordIntent _intent;

    [ObservableProperty] private string _pageTitle = string.Empty;
    [ObservableProperty] private bool _isFirstTimeUserSetupFlow;
    [ObservableProperty] private bool _isChangePasswordFlow;
    /// <summary>
    /// These label defaults serve the first-time flow; the reset and change flows overwrite them.
    /// </summary>
    [ObservableProperty] private string _passwordLabel = "Password";
    [ObservableProperty] private string _passwordConfirmLabel = "Confirm password";
    [ObservableProperty] private string _buttonText = string.Empty;

    public SetupPasswordPageModel(INavigationService navigationService, IAccountService accountService,
        IAuthenticationService authenticationService, IToastService toastService)
    {
        _navigationService = navigationService;
        _accountService = accountService;
        _authenticationService = authenticationService;
        _toastService = toastService;
    }

    public PasswordViewModel PasswordViewModel { get; } = new();

    public ValueTask OnEnteringAsync(SetupPasswordIntent intent)
    {
        _intent = intent;
        // A forgot-password intent leaves both flags false, which selects the reset texts below.
        IsFirstTimeUserSetupFlow = intent.Flow == PasswordFlow.FirstTimeSetup;
        IsChangePasswordFlow = intent.Flow == PasswordFlow.ChangePasswordWhenLoggedIn;
        // Only a signed-in user proves who they are with the current password.
        PasswordViewModel.CheckForCurrentPassword = IsChangePasswordFlow;

        if (IsFirstTimeUserSetupFlow)
        {
            PageTitle = Texts.FirstTimeUser;
            ButtonText = "Create account";
        }
        else
        {
            // Both flows other than first-time setup share the new-password labels. Only the title
            // differs, and the button repeats it, for example "Change password".
            PageTitle = IsChangePasswordFlow ? "Change password" : "Reset password";
            PasswordLabel = "New password";
            PasswordConfirmLabel = "Confirm new password";
            ButtonText = PageTitle;
        }

        return ValueTask.CompletedTask;
    }

    [RelayCommand]
    private async Task SetupPasswordAsync()
    {
        // An ordinal, case-sensitive comparison, so two empty entries count as a match. A mismatch
        // stops here without calling any service.
        if (PasswordViewModel.Password != PasswordViewModel.ConfirmPassword)
        {
            PasswordViewModel.ConfirmNewPasswordErrorMessage = "Passwords do not match";
            return;
        }

        // The switch uses the stored intent rather than the flags. Any flow other than change or
        // reset, first-time setup included, activates the account.
        switch (_intent.Flow)
        {
            case PasswordFlow.ChangePasswordWhenLoggedIn:
                await ChangePasswordAsync();
                break;
            case PasswordFlow.ForgotPassword:
                await ResetPasswordAsync();
                break;
            default:
                await ActivateAccountAsync();
                break;
        }
    }

    private async Task ActivateAccountAsync()
    {
        var result = await _accountService.ActivateAccountAsync(
            new ActivateAccountRequest(_intent.Email, _intent.VerificationCode, PasswordViewModel.Password));
        switch (result)
        {
            case SetupPasswordResult.Success:
                await GoToSuccessAsync();
                break;
            // An already active account gets a toast instead of navigation, so the user stays on
            // the form.
            case SetupPasswordResult.AccountAlreadyActive:
                _toastService.Show("Credentials were already setup for this email. Please log in or reset your password.");
                break;
            case SetupPasswordResult.NotAParent:
                _toastService.Show(Texts.NotParentEmail);
                break;
            // Expired and invalid codes share one message, since both need a new code.
            case SetupPasswordResult.CodeExpired:
            case SetupPasswordResult.CodeInvalid:
                _toastService.Show("The verification code is not valid anymore. Please request a new one.");
                break;
            // Any result not listed above gets the generic message.
            default:
                _toastService.Show(Texts.GenericErrorMessage);
                break;
        }
    }

    private async Task ResetPasswordAsync()
    {
        // The code is passed as its own argument, next to a request that holds the email and the
        // new password.
        var result = await _authenticationService.ForgotPasswordVerifyAsync(_intent.VerificationCode,
            new ForgotPasswordVerifyRequest(_intent.Email, PasswordViewModel.Password));
        switch (result)
        {
            case ForgotPasswordVerifyResult.Success:
                await GoToSuccessAsync();
                break;
            // A rejected password is shown under the new-password field rather than as a toast.
            case ForgotPasswordVerifyResult.InvalidPassword:
                PasswordViewModel.NewPasswordErrorMessage = "Password does not meet the requirements";
                break;
            case ForgotPasswordVerifyResult.InvalidCode:
            case ForgotPasswordVerifyResult.ExpiredCode:
                _toastService.Show("The verification code is not valid anymore. Please request a new one.");
                break;
            case ForgotPasswordVerifyResult.InvalidEmail:
                _toastService.Show(Texts.EmailAddressNotValid);
                break;
            case ForgotPasswordVerifyResult.NetworkError:
                _toastService.Show(Texts.NoInternetConnection);
                break;
            default:
                _toastService.Show(Texts.GenericErrorMessage);
                break;
        }
    }

    private async Task ChangePasswordAsync()
    {
        // Needs a signed-in user, because the id comes from CurrentUser.
        var result = await _accountService.ChangePasswordAsync(_authenticationService.CurrentUser.Id,
            new ChangePasswordRequest(PasswordViewModel.CurrentPassword, PasswordViewModel.Password));
        switch (result)
        {
            case ChangePasswordResult.Success:
                _toastService.Show("Password changed");
                // On success a toast is shown and this page pops back to where the change began;
                // no success page is opened.
                await _navigationService.GoToAsync(Navigation.Relative().Pop());
                break;
            case ChangePasswordResult.InvalidOldPassword:
                PasswordViewModel.CurrentPasswordErrorMessage = "Current password is incorrect";
                break;
            case ChangePasswordResult.InvalidPassword:
                PasswordViewModel.NewPasswordErrorMessage = "Password does not meet the requirements";
                break;
            default:
                _toastService.Show(Texts.GenericErrorMessage);
                break;
        }
    }

    /// <summary>
    /// Replaces this page, so back from the success page does not return to the password form.
    /// </summary>
    private Task<bool> GoToSuccessAsync() =>
        _navigationService.GoToAsync(Navigation.Relative().Pop().Push<AccountSetupSuccessPageModel>()
            .WithIntent(new AccountSetupSuccessIntent(_intent.Email)));
}
