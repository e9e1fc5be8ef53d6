/*
 * Login screen page model. A login attempt goes through the shared LoginViewModel. Success resets
 * the form and hands control to the initialization page, while each failure kind maps to its own
 * message. Links push the forgot-password and account-setup pages. Developer mode, switched by a
 * long press on the logo, opens a bottom sheet for picking the environment.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DevExpress.Maui.Controls;
using EvneTro.Core.Models;
using EvneTro.I18n;
using EvneTro.Models;
using EvneTro.Models.UserProfile;
using EvneTro.PageModels.UserProfile;
using EvneTro.Services;
using EvneTro.ViewModels.Login;
using Nalu;

namespace EvneTro.PageModels.Login;

public sealed partial class LoginPageModel : ObservableObject, IAppearingAware<WelcomeBackIntent>
{
    private readonly INavigationService _navigationService;
    private readonly IAuthenticationService _authenticationService;
    private readonly IDeveloperService _developerService;

    /// <summary>
    /// Default texts for a plain visit; a WelcomeBackIntent replaces both.
    /// </summary>
    [ObservableProperty] private string _welcomeMessage = "Welcome";
    [ObservableProperty] private bool _showSetupAccountLink = true;
    [ObservableProperty] private BottomSheetState _developerBottomSheetState = BottomSheetState.Hidden;

    public LoginPageModel(INavigationService navigationService,
        IAuthenticationService authenticationService,
        ICareEnvironmentService careEnvironmentService,
        IDeveloperService developerService)
    {
        _navigationService = navigationService;
        _authenticationService = authenticationService;
        _developerService = developerService;
        CareEnvironmentService = careEnvironmentService;
    }

    public LoginViewModel LoginViewModel { get; } = new();

    public ICareEnvironmentService CareEnvironmentService { get; }

    /// <summary>
    /// A user back from a password reset already has an account, so the setup link is hidden.
    /// </summary>
    public ValueTask OnAppearingAsync(WelcomeBackIntent intent)
    {
        WelcomeMessage = "Welcome back";
        ShowSetupAccountLink = false;
        // The reset runs before the email is filled in, so clearing the form cannot wipe the
        // prefilled address.
        LoginViewModel.Reset();
        LoginViewModel.EmailOrUsername = intent.Email;
        return ValueTask.CompletedTask;
    }

    [RelayCommand]
    private async Task LoginAsync()
    {
        var result = await LoginViewModel.LoginAsync(_authenticationService);
        if (result == LoginResult.Success)
        {
            // The form is cleared before navigating away, so a later return to this page shows no
            // old input.
            LoginViewModel.Reset();
            // The initialization page runs the login steps and then opens the tabs.
            await _navigationService.GoToAsync(Navigation.Absolute().ShellContent<InitializationPageModel>()
                .WithIntent(new LoginIntent()));
            return;
        }

        LoginViewModel.ErrorMessage = GetErrorMessage(result);
    }

    /// <summary>
    /// Wrong credentials and an unknown user get the same text, so the message does not reveal
    /// which of the two failed. Any result not listed falls to the generic message.
    /// </summary>
    private static string GetErrorMessage(LoginResult result) => result switch
    {
        LoginResult.WrongCredentials or LoginResult.InvalidUser => "Incorrect email/username or password",
        LoginResult.NotParentEmail => Texts.NotParentEmail,
        LoginResult.AccountLocked => "Your account is locked. Reset your password to unlock it.",
        LoginResult.NetworkError => Texts.NoInternetConnection,
        _ => Texts.GenericErrorMessage
    };

    [RelayCommand]
    private Task<bool> ForgotPasswordAsync() =>
        _navigationService.GoToAsync(Navigation.Relative().Push<ForgotPasswordPageModel>());

    [RelayCommand]
    private Task<bool> SetupCredentialsAsync() =>
        _navigationService.GoToAsync(Navigation.Relative().Push<VerifyEmailPageModel>()
            .WithIntent(VerifyEmailFlow.FirstTimeUser));

    /// <summary>
    /// The environment sheet opens only in developer mode.
    /// </summary>
    [RelayCommand]
    private void LogoTapped()
    {
        // Outside developer mode a tap does nothing.
        if (_developerService.IsDeveloper)
        {
            DeveloperBottomSheetState = BottomSheetState.HalfExpanded;
        }
    }

    /// <summary>
    /// A long press switches developer mode; leaving it restores the default environment.
    /// </summary>
    [RelayCommand]
    private void LogoLongTapped()
    {
        _developerService.ToggleDeveloperMode();
        // The state read after toggling decides the sheet: turning developer mode on opens the
        // sheet half-expanded, and turning it off hides it.
        if (_developerService.IsDeveloper)
        {
            DeveloperBottomSheetState = BottomSheetState.HalfExpanded;
        }
        else
        {
            DeveloperBottomSheetState = BottomSheetState.Hidden;
            CareEnvironmentService.SetDefaultEnvironment();
        }
    }

    [RelayCommand]
    private void SetEnvironment(CareEnvironment environment)
    {
        // Choosing an environment closes the sheet at once.
        CareEnvironmentService.SetEnvironment(environment);
        DeveloperBottomSheetState = BottomSheetState.Hidden;
    }
}
