using CommunityToolkit.Mvvm.ComponentModel;
using IxtaTra.Client;
using EvneTro.Constants;
using EvneTro.Core.Models;
using EvneTro.ViewModels;

namespace EvneTro.Services;

public partial class CareEnvironmentService : ObservableObject, ICareEnvironmentService
{
    private readonly ILocalStorage _localStorage;
    private readonly IObservabilityService _observabilityService;

    public CareEnvironmentService(ILocalStorage localStorage, IObservabilityService observabilityService)
    {
        _localStorage = localStorage;
        _observabilityService = observabilityService;

        var defaultEnvironment = GetDefaultEnvironment().ToString();
        var retrievedEnvironment = localStorage.Get(LocalStorageKeys.Environment, defaultEnvironment);
        _currentEnvironment = Enum.Parse<CareEnvironment>(retrievedEnvironment);
        OnCurrentEnvironmentChanged(CurrentEnvironment);
    }

    public void SetEnvironment(CareEnvironment environment)
    {
        _localStorage.Set(LocalStorageKeys.Environment, environment.ToString());
        CurrentEnvironment = environment;
    }

    public void SetDefaultEnvironment()
    {
        SetEnvironment(GetDefaultEnvironment());
    }

    private static CareEnvironment GetDefaultEnvironment()
    {
        // CARE_API_URL names the Local server, so it is the default when set.
        if (Environment.GetEnvironmentVariable("CARE_API_URL") is not null)
        {
            return CareEnvironment.Local;
        }

#if DEBUG
        return CareEnvironment.Development;
#elif SIT
        return CareEnvironment.SIT;
#else
        return CareEnvironment.Production;
#endif
    }

    [ObservableProperty] private CareEnvironment _currentEnvironment;

    partial void OnCurrentEnvironmentChanged(CareEnvironment value)
    {
        _observabilityService.SetEnvironment(value);
    }
}
