/*
 * Adds GoBackAsync: a relative Pop navigation, returning the service's bool result.
 */
namespace EvneTro.ViewModels;

public static class NavigationServiceExtensions
{
    public static Task<bool> GoBackAsync(this INavigationService navigationService) =>
        navigationService.GoToAsync(Navigation.Relative().Pop());
}
