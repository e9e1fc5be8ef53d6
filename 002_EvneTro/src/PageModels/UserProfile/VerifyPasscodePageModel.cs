using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.I18n;
using EvneTro.Models;
using EvneTro.Models.UserProfile;
using EvneTro.Services;
using Nalu;

namespace EvneTro.PageModels.UserProfile;

/// <summary>
/// The step after an e-mail got its six-digit code. First-time setup checks the code here;
/// a password reset hands it on to the password page, which sends it with the new password.
/// </summary>
public sealed partial class VerifyPasscodePageModel : ObservableObject, IEnteringAware<VerifyPasscodeIntent>
{
    /// <summary>
    /// Must match the "6-digit" wording in the instructions.
    /// </summary>
    private const int _passcodeLength = 6;

    private readonly INavigationService _navigationService;
    private readonly IAccountService _accountService;
    private readonly IToastService _toastService;
    private VerifyPasscodeIntent _intent;

    [ObservableProperty] private string _pageTitle = string.Empty;
    [ObservableProperty] private string _instructions = string.Empty;

    /// <summary>
    /// Passcode and IsInvalid both feed CanVerifyPasscode, so a change to either refreshes it.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanVerifyPasscode))]
    private string _passcode = string.Empty;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanVerifyPasscode))]
    private bool _isInvalid;

    [ObservableProperty] private string _validationErrorMessage = string.Empty;

    public VerifyPasscodePageModel(INavigationService navigationService, IAccountService accountService,
        IToastService toastService)
    {
        _navigationService = navigationService;
        _accountService = accountService;
        _toastService = toastService;
    }

    /// <summary>
    /// "12345" gives false and "123456" gives true. After a server error it stays false until the
    /// code is edited.
    /// </summary>
    public bool CanVerifyPasscode => Passcode.Length == _passcodeLength && !IsInvalid;

    public ValueTask OnEnteringAsync(VerifyPasscodeIntent intent)
    {
        _intent = intent;
        // Any flow other than ForgotPassword and Onboarding gets the first-time title.
        PageTitle = intent.Flow switch
        {
            PasswordFlow.ForgotPassword => "Reset password",
            PasswordFlow.Onboarding => Texts.GettingStarted,
            _ => Texts.FirstTimeUser
        };
        Instructions = $"Enter the 6-digit code sent to {intent.Email}";
        return ValueTask.CompletedTask;
    }

    partial void OnPasscodeChanged(string value)
    {
        // Editing the code clears the last error, so the corrected code can be sent.
        IsInvalid = false;
        ValidationErrorMessage = string.Empty;
    }

    [RelayCommand]
    private async Task VerifyPasscodeAsync()
    {
        switch (_intent.Flow)
        {
            // No server call here, so a wrong code is reported only on the password page.
            case PasswordFlow.ForgotPassword:
                await GoToSetupPasswordAsync();
                break;
            case PasswordFlow.Onboarding:
                await OnboardAsync();
                break;
            default:
                await VerifyAccountPasscodeAsync();
                break;
        }
    }

    private async Task VerifyAccountPasscodeAsync()
    {
        var result = await _accountService.VerifyAccountPasscodeAsync(_intent.Email, Passcode);
        switch (result)
        {
            case VerifyAccountPasscodeResult.Success:
                await GoToSetupPasswordAsync();
                break;
            case VerifyAccountPasscodeResult.Expired:
                ShowError("This code has expired. Go back to request a new one.");
                break;
            case VerifyAccountPasscodeResult.InvalidPasscode:
                ShowError("The code is not valid");
                break;
            case VerifyAccountPasscodeResult.AlreadyActive:
                ShowError("Credentials were already setup for this email. Please log in or reset your password.");
                break;
            case VerifyAccountPasscodeResult.NotParentEmail:
                ShowError(Texts.NotParentEmail);
                break;
            case VerifyAccountPasscodeResult.NetworkError:
                // A toast leaves IsInvalid false, so the same code can be sent again once the
                // connection is back.
                _toastService.Show(Texts.NoInternetConnection);
                break;
            default:
                _toastService.Show(Texts.GenericErrorMessage);
                break;
        }
    }

    private async Task OnboardAsync()
    {
        var result = await _accountService.OnboardAccountAsync(_intent.Email, Passcode);
        switch (result)
        {
            case OnboardAccountResult.Success:
                // Replaces this page, so back from the success page does not return to code entry.
                await _navigationService.GoToAsync(Navigation.Relative().Pop().Push<OnboardingSuccessPageModel>());
                break;
            case OnboardAccountResult.ExpiredPasscode:
                ShowError("This code has expired. Go back to request a new one.");
                break;
            case OnboardAccountResult.InvalidPasscode:
                ShowError("The code is not valid");
                break;
            case OnboardAccountResult.EmailNotUnique:
                ShowError(Texts.EmailNotUnique);
                break;
            case OnboardAccountResult.EmailNotValid:
                ShowError(Texts.EmailNotValid);
                break;
            case OnboardAccountResult.NetworkError:
                _toastService.Show(Texts.NoInternetConnection);
                break;
            default:
                _toastService.Show(Texts.GenericErrorMessage);
                break;
        }
    }

    /// <summary>
    /// IsInvalid keeps verify disabled until the code changes and OnPasscodeChanged clears it.
    /// </summary>
    private void ShowError(string message)
    {
        ValidationErrorMessage = message;
        IsInvalid = true;
    }

    /// <summary>
    /// The flow goes along so the password page chooses reset or activation; Passcode becomes its
    /// verification code.
    /// </summary>
    private Task<bool> GoToSetupPasswordAsync() =>
        _navigationService.GoToAsync(Navigation.Relative().Pop().Push<SetupPasswordPageModel>()
            .WithIntent(new SetupPasswordIntent(_intent.Email, Passcode, _intent.Flow)));
}
