/*
 * Drives an email-entry page that serves two flows, onboarding a new account or checking a
 * first-time user's email, picked by the intent passed when the page is entered. OnEnteringAsync
 * stores that flow and sets the title and instructions. Each edit to Email re-checks its format
 * through the generated change hook and recomputes CanVerifyEmail. The verify command then calls
 * the account service for the stored flow and, on success, opens the passcode page with the email
 * and the matching password flow. Rejected emails set error text and IsInvalid, while network and
 * unknown results only show a toast.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.I18n;
using EvneTro.Models;
using EvneTro.Models.UserProfile;
using EvneTro.Services;
using EvneTro.Validators;
using Nalu;

namespace EvneTro.PageModels.UserProfile;

public partial class VerifyEmailPageModel : ObservableObject, IEnteringAware<VerifyEmailFlow>
{
    private readonly IAccountService accountService;
    private readonly INavigationService navigationService;
    private readonly IToastService toastService;
    private readonly IAuthenticationService authService;
    /// <summary>
    /// Set only in OnEnteringAsync and read by the verify, email-change and cancel logic, so the
    /// page must be entered before those run.
    /// </summary>
    private VerifyEmailFlow _flow;

    [ObservableProperty] private string _pageTitle;
    [ObservableProperty] private string _instructions;
    [ObservableProperty] private string _email;
    [ObservableProperty] private bool _canVerifyEmail;
    [ObservableProperty] private bool _isInvalid;
    [ObservableProperty] private bool _isAlreadySetup;
    [ObservableProperty] private bool _showAlreadyHaveAccountLogin;
    [ObservableProperty] private string _validationErrorMessage;
    /// <summary>
    /// Becomes true only when the first-time check reports NotParentEmail, and is cleared on each
    /// email edit and each new check.
    /// </summary>
    private bool _isStaff;

    public VerifyEmailPageModel(
        IAccountService accountService,
        INavigationService navigationService,
        IToastService toastService,
        IAuthenticationService authService)
    {
        this.accountService = accountService;
        this.navigationService = navigationService;
        this.toastService = toastService;
        this.authService = authService;

        _pageTitle = string.Empty;
        _instructions = string.Empty;
        _email = string.Empty;
        // Starts visible; entering the onboarding flow hides it.
        _showAlreadyHaveAccountLogin = true;
        _validationErrorMessage = "";
    }

    /// <summary>
    /// An empty email passes here so the error clears while the user is typing; the required-field
    /// message comes only from EmailBlur.
    /// </summary>
    private bool IsValidEmailFormat()
    {
        if (string.IsNullOrEmpty(Email))
        {
            ValidationErrorMessage = "";
            return true;
        }

        if (!EmailAddressValidator.IsValid(Email))
        {
            ValidationErrorMessage = "Email address is not valid";
            return false;
        }

        return true;
    }

    [RelayCommand]
    public async Task VerifyUserEmailAsync()
    {
        // Any flow value other than the two handled ones throws.
        switch (_flow)
        {
            case VerifyEmailFlow.Onboarding:
                await OnboardingAsync();
                break;
                
            case VerifyEmailFlow.FirstTimeUser:
                await FirstTimeUserSetupAsync();
                break;
                
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private async Task OnboardingAsync()
    {
        var result = await accountService.OnboardAccountAsync(Email, string.Empty);
        switch (result)
        {
            case OnboardAccountResult.Success:
                VerifyPasscodeIntent intent = new(Email, PasswordFlow.Onboarding);
                await navigationService.GoToAsync(Navigation
                    .Relative()
                    .Push<VerifyPasscodePageModel>()
                    .WithIntent(intent)
                );
                // Clearing Email runs OnEmailChanged, which clears the error and leaves the field
                // empty if this page is shown again.
                Email = string.Empty;
                CanVerifyEmail = false;
                break;
                
            case OnboardAccountResult.EmailNotUnique:
                ValidationErrorMessage = Texts.EmailNotUnique;
                IsInvalid = true;
                // IsInvalid was just set to true, so this disables verify until the next edit
                // recomputes it.
                CanVerifyEmail = !IsInvalid;
                break;
                
            case OnboardAccountResult.EmailNotValid:
                ValidationErrorMessage = Texts.EmailNotValid;
                IsInvalid = true;
                CanVerifyEmail = !IsInvalid;
                break;

            case OnboardAccountResult.NetworkError:
                // The flags are left as they were, so the user can retry the same email.
                toastService.Show(Texts.NoInternetConnection);
                break;

            default:
                toastService.Show(Texts.GenericErrorMessage);
                break;
        }
    }

    private async Task FirstTimeUserSetupAsync()
    {
        // These are reset before the call so that the flags set at the end reflect only this
        // result.
        IsAlreadySetup = false;
        _isStaff = false;
        var invalidEmail = false;
        var result = await accountService.VerifyAccountEmailAsync(Email);
        switch (result)
        {
            case VerifyAccountEmailResult.AlreadyActive:
                IsAlreadySetup = true;
                ValidationErrorMessage = 
                    "Credentials were already setup for this email. Please log in or reset your password.";
                break;
                
            case VerifyAccountEmailResult.NotParentEmail:
                _isStaff = true;
                ValidationErrorMessage = Texts.NotParentEmail;
                break;
                
            case VerifyAccountEmailResult.InvalidEmail:
                invalidEmail = true;
                ValidationErrorMessage = Texts.EmailNotValid;
                break;
                
            case VerifyAccountEmailResult.InactiveEmail:
                invalidEmail = true;
                ValidationErrorMessage = Texts.EmailInactive;
                break;
                
            case VerifyAccountEmailResult.Success:
                VerifyPasscodeIntent intent = new(Email, PasswordFlow.FirstTimeSetup);
                // Pop before Push swaps this page for the passcode page, so going back skips email
                // entry.
                await navigationService.GoToAsync(Navigation
                    .Relative()
                    .Pop()
                    .Push<VerifyPasscodePageModel>()
                    .WithIntent(intent)
                );
                break;
                
            case VerifyAccountEmailResult.NetworkError:
                toastService.Show(Texts.NoInternetConnection);
                break;

            default:
                toastService.Show(Texts.GenericErrorMessage);
                break;
        }
        
        // For example, NotParentEmail sets _isStaff, which hides the login link, marks the field
        // invalid and disables verify. Success and NetworkError leave all three false, so the link
        // shows and verify stays enabled.
        ShowAlreadyHaveAccountLogin = !(IsAlreadySetup || _isStaff || invalidEmail);
        IsInvalid = IsAlreadySetup || _isStaff || invalidEmail;
        CanVerifyEmail = !IsInvalid;
    }
    
    [RelayCommand]
    public async Task NavigateToLoginAsync()
    {
        // Absolute navigation to the login shell content rather than a push onto the current
        // stack.
        await navigationService.GoToAsync(Navigation
            .Absolute()
            .ShellContent<Login.LoginPageModel>()
        );
    }

    [RelayCommand]
    public async Task NavigateToForgotPasswordAsync()
    {
        await navigationService.GoToAsync(Navigation
            .Relative()
            .Pop()
            .Push<ForgotPasswordPageModel>());
    }
    
    [RelayCommand]
    public void EmailBlur()
    {
        // Only flags an empty field; CanVerifyEmail is already false for an empty email, set by
        // OnEmailChanged.
        if (string.IsNullOrEmpty(Email))
        {
            IsInvalid = true;
            ValidationErrorMessage = Texts.FieldRequired;
        }
    }

    public ValueTask OnEnteringAsync(VerifyEmailFlow intent)
    {
        _flow = intent;
        // Any other value leaves the title and instructions empty.
        switch (intent)
        {
            case VerifyEmailFlow.Onboarding:
                PageTitle = Texts.GettingStarted;
                Instructions = Texts.OnboardingEmailInstructions;
                ShowAlreadyHaveAccountLogin = false;
                break;
            case VerifyEmailFlow.FirstTimeUser:
                PageTitle = Texts.FirstTimeUser;
                Instructions = Texts.FirstTimeUserEmailInstructions;
                break;
        }
        
        return ValueTask.CompletedTask;
    }
    
    /// <summary>
    /// Generated hook that runs after Email changes. It drops server-derived flags so an earlier
    /// result does not stick to new text.
    /// </summary>
    partial void OnEmailChanged(string value)
    {
        _isStaff = false;
        IsAlreadySetup = false;
        if (_flow != VerifyEmailFlow.Onboarding)
        {
            ShowAlreadyHaveAccountLogin = true;
        }

        // IsValidEmailFormat also sets the error message, so that message and IsInvalid change
        // together.
        IsInvalid = !IsValidEmailFormat();
        CanVerifyEmail = !string.IsNullOrEmpty(value) && !IsInvalid;
    }

    [RelayCommand]
    public async Task CancelAsync()
    {
        // Onboarding users who still need onboarding go to the initialization page with a logout
        // intent; everyone else simply pops back.
        if (_flow == VerifyEmailFlow.Onboarding && authService.ShouldUserBeOnboarded())
        {
            await navigationService.GoToAsync(Navigation
                .Absolute()
                .ShellContent<InitializationPageModel>()
                .WithIntent(new LogoutIntent())
            );
        }
        else
        {
            await navigationService.GoToAsync(Navigation.Relative().Pop());
        }
    }
}
