/*
 * Re-authentication page model. The login form is prefilled with the current user's email; a
 * successful login clears the password and pops this page, and a failure sets an error text.
 * Logout instead navigates absolutely to the initialization page with a logout intent.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.I18n;
using EvneTro.Models;
using EvneTro.Services;
using EvneTro.ViewModels.Login;
using Nalu;

namespace EvneTro.PageModels.Login;

/// <summary>
/// Modal page that asks the signed-in user for the password again; the user name is fixed.
/// </summary>
public sealed partial class ExpiredSessionPageModel : ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly IAuthenticationService _authenticationService;

    public ExpiredSessionPageModel(INavigationService navigationService, IAuthenticationService authenticationService)
    {
        _navigationService = navigationService;
        _authenticationService = authenticationService;
        // Falls back to an empty name when no user is signed in.
        LoginViewModel.EmailOrUsername = authenticationService.CurrentUser?.Email ?? string.Empty;
    }

    public LoginViewModel LoginViewModel { get; } = new();

    [RelayCommand]
    private async Task LoginAsync()
    {
        var result = await LoginViewModel.LoginAsync(_authenticationService);
        if (result == LoginResult.Success)
        {
            // Cleared before popping, so the typed password is not kept in the view model.
            LoginViewModel.ClearPasswordField();
            await _navigationService.GoToAsync(Navigation.Relative().Pop());
            return;
        }

        // Every other failure, wrong credentials included, reads as a wrong password, since the
        // user name is fixed.
        LoginViewModel.ErrorMessage = result switch
        {
            LoginResult.NetworkError => Texts.NoInternetConnection,
            LoginResult.FatalError => Texts.GenericErrorMessage,
            _ => "Incorrect password"
        };
    }

    [RelayCommand]
    private Task<bool> LogoutAsync() =>
        _navigationService.GoToAsync(Navigation.Absolute().ShellContent<InitializationPageModel>()
            .WithIntent(new LogoutIntent()));
}
