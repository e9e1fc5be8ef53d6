/*
 * Keeps the email handed over by the entering intent, and the continue command navigates to the
 * login shell content, passing that email on in a welcome-back intent.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Models;
using Nalu;


namespace EvneTro.PageModels.UserProfile;

public partial class AccountSetupSuccessPageModel : ObservableObject, IEnteringAware<AccountSetupSuccessIntent>
{
    readonly INavigationService _navigationService;
    string _email;
	
	public AccountSetupSuccessPageModel(INavigationService navigationService)
	{
        _navigationService = navigationService;
        _email = string.Empty;
    }
    
    public ValueTask OnEnteringAsync(AccountSetupSuccessIntent intent)
    {
        // The email is stored so ContinueToLogin can forward it. If the command runs before
        // entering, the constructor's empty string is passed instead.
        _email = intent.Email;
        return ValueTask.CompletedTask;
    }
    
    [RelayCommand]
    async Task ContinueToLogin()
    {
        await _navigationService.GoToAsync(Navigation.Absolute().ShellContent<Login.LoginPageModel>().WithIntent(new WelcomeBackIntent(_email)));
    }
}
