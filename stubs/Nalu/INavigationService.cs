// Stands in for Nalu.Maui.Navigation: the service that page models navigate with.
namespace Nalu;

public interface INavigationService
{
    Task<bool> GoToAsync(INavigationInfo navigation);
}
