/*
 * Backs a forgot-password form. Each edit of the email re-checks its format and sets the invalid
 * flag and the error message, which together gate CanSubmit. Submitting asks the authentication
 * service to start a reset. Success replaces this page with passcode verification carrying the
 * email. Rejected emails set an inline error, and network or other failures show a toast.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.I18n;
using EvneTro.Models;
using EvneTro.Models.UserProfile;
using EvneTro.Services;
using EvneTro.Validators;
using Nalu;

namespace EvneTro.PageModels.UserProfile;

public sealed partial class ForgotPasswordPageModel : ObservableObject
{
    readonly INavigationService _navigationService;
    readonly IToastService _toastService;
    readonly IAuthenticationService _authenticationService;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanSubmit))]
    string _email;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanSubmit))]
    bool _isInvalid;

    [ObservableProperty]
    string _validationErrorMessage;

    public ForgotPasswordPageModel(INavigationService navigationService, IToastService toastService,
        IAuthenticationService authenticationService)
    {
        _navigationService = navigationService;
        _toastService = toastService;
        _authenticationService = authenticationService;
        _email = string.Empty;
        _validationErrorMessage = string.Empty;
    }

    /// <summary>
    /// Both Email and IsInvalid notify changes for this property, so the submit state refreshes
    /// when either one changes. An empty email blocks submitting even though it is not flagged
    /// invalid.
    /// </summary>
    public bool CanSubmit => !String.IsNullOrEmpty(Email) && !IsInvalid;

    static bool IsValidEmailFormat(string email)
    {
        // Empty input counts as valid so a cleared field shows no error message, while CanSubmit
        // still blocks it.
        return String.IsNullOrEmpty(email) || EmailAddressValidator.IsValid(email);
    }

    [RelayCommand]
    public async Task VerifyForgotPasswordCodeAsync()
    {
        var result = await _authenticationService.ForgotPasswordAsync(Email);
        switch (result)
        {
            case ForgotPasswordResult.Success:
                var intent = new VerifyPasscodeIntent(Email, PasswordFlow.ForgotPassword);
                // Pop followed by Push swaps this form for the verification page instead of
                // stacking on top of it.
                await _navigationService.GoToAsync(Navigation.Relative().Pop().Push<VerifyPasscodePageModel>()
                    .WithIntent(intent));
                break;
            case ForgotPasswordResult.InvalidEmail:
                ValidationErrorMessage = Texts.EmailAddressNotValid;
                IsInvalid = true;
                break;
            case ForgotPasswordResult.InvalidRole:
                ValidationErrorMessage = Texts.NotParentEmail;
                IsInvalid = true;
                break;
            case ForgotPasswordResult.InactiveEmail:
                ValidationErrorMessage = Texts.EmailInactive;
                IsInvalid = true;
                break;
            case ForgotPasswordResult.NetworkError:
                _toastService.Show(Texts.NoInternetConnection);
                break;
            default:
                _toastService.Show(Texts.GenericErrorMessage);
                break;
        }
    }

    partial void OnEmailChanged(string value)
    {
        // This runs on every change of Email, so an error set by the last submit is cleared or
        // replaced as soon as the user edits.
        IsInvalid = !IsValidEmailFormat(value);
        ValidationErrorMessage = IsInvalid ? Texts.EmailAddressNotValid : string.Empty;
    }
}
