/*
 * Exposes the authentication service as read-only state for the profile view and offers commands
 * that navigate away from it. Logout goes to the initialization shell content with a logout
 * intent. Editing the profile, changing the password and opening notification settings each push a
 * page onto the current stack. Each command returns the navigation service's boolean result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Models;
using EvneTro.Models.UserProfile;
using EvneTro.Pages;
using EvneTro.Services;
using Nalu;

namespace EvneTro.PageModels.UserProfile;

public sealed partial class ProfilePageModel : ObservableObject
{
    readonly INavigationService _navigationService;

    public ProfilePageModel(INavigationService navigationService, IAuthenticationService authenticationService)
    {
        _navigationService = navigationService;
        // The one injected service serves as the state source for bindings, and only its
        // IAuthenticationState side is kept.
        AuthenticationState = authenticationService;
    }

    public IAuthenticationState AuthenticationState { get; }

    [RelayCommand]
    public Task<bool> LogoutAsync()
    {
        return _navigationService.GoToAsync(Navigation.Absolute().ShellContent<InitializationPageModel>()
            .WithIntent(new LogoutIntent()));
    }

    [RelayCommand]
    public Task<bool> EditProfileAsync()
    {
        return _navigationService.GoToAsync(Navigation.Relative().Push<EditProfilePageModel>());
    }

    [RelayCommand]
    public Task<bool> ChangePasswordAsync()
    {
        // With no current user the email falls back to empty. The second argument is always empty
        // in this flow.
        return _navigationService.GoToAsync(Navigation.Relative().Push<SetupPasswordPageModel>()
            .WithIntent(new SetupPasswordIntent(AuthenticationState.CurrentUser?.Email ?? string.Empty, string.Empty,
                PasswordFlow.ChangePasswordWhenLoggedIn)));
    }

    [RelayCommand]
    public Task<bool> PushNotificationSettingsAsync()
    {
        return _navigationService.GoToAsync(Navigation.Relative().Push<PushNotificationSettingsPageModel>());
    }
}
