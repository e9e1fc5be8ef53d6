namespace EvneTro.Services;

/// <summary>
/// Checks the app version each time the app comes to the foreground.
/// </summary>
public sealed class AppVersionForegroundHostedService(IAppInfoService appInfoService) : IForegroundHostedService
{
    public async Task StartAsync(CancellationToken cancellationToken)
    {
        if (await appInfoService.GetInfoAsync() is { } info)
        {
            appInfoService.OnAppVersionChecked(info.Android);
        }
    }

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}
