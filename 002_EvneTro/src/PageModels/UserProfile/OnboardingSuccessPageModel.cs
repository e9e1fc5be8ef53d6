/*
 * A single command navigates to the InitializationPageModel shell content, with no intent, once
 * onboarding is finished. The injected navigation service is the only state.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Nalu;

namespace EvneTro.PageModels.UserProfile;

public partial class OnboardingSuccessPageModel : ObservableObject
{
    readonly INavigationService _navigationService;
    
    public OnboardingSuccessPageModel(INavigationService navigationService) {
        _navigationService = navigationService;
    }
    
    [RelayCommand]
    async Task ContinueToLoginProcessAsync()
    {
        await _navigationService.GoToAsync(Navigation.Absolute().ShellContent<InitializationPageModel>());
    }
    
}
