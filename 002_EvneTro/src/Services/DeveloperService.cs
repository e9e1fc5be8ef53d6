/*
 * Keeps a developer-mode flag that views can observe, loading it from local storage on
 * construction and writing every toggle back so it persists.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace EvneTro.Services;

public partial class DeveloperService : ObservableObject, IDeveloperService
{
    private const string _developerModeKey = "DeveloperMode";
    private readonly ILocalStorage _localStorage;

    [ObservableProperty]
    private bool _isDeveloper;

    public DeveloperService(ILocalStorage localStorage)
    {
        _localStorage = localStorage;
        // Setting the backing field rather than IsDeveloper loads the stored value without raising
        // a change notification, with false passed as the default.
        _isDeveloper = _localStorage.Get(_developerModeKey, false);
    }

    public void ToggleDeveloperMode()
    {
        var newValue = !IsDeveloper;
        IsDeveloper = newValue;
        _localStorage.Set(_developerModeKey, newValue);
    }
}
