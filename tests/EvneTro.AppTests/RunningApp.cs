using Android.Runtime;
using CareApi;
using EvneTro;
using EvneTro.PageModels.Login;
using EvneTro.Pages;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;
using StandIn.Essentials;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvneTro.AppTests;

/// <summary>
/// Starts the care API stand-in on 127.0.0.1 with a free port, then the app as examples/EvneTro.Host does:
/// the device stand-ins on a fresh data folder, MauiProgram.CreateMauiApp() and MainActivity's lifecycle.
/// </summary>
public abstract class RunningApp : IAsyncLifetime
{
    private readonly string _dataFolder = Directory.CreateTempSubdirectory("evnetro-app-").FullName;
    private WebApplication _server = null!;

    protected StandInDevice Device { get; private set; } = null!;

    protected MainApplication App { get; private set; } = null!;

    protected Store Store => _server.Services.GetRequiredService<Store>();

    public async Task InitializeAsync()
    {
        _server = CareApiServer.Create(["--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning"]);
        await _server.StartAsync();
        Environment.SetEnvironmentVariable("CARE_API_URL", _server.Urls.First());

        Device = DeviceStandIns.Install(_dataFolder);
        await Device.Dispatcher.InvokeAsync(() =>
        {
            App = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            App.OnCreate();
            var activity = new MainActivity();
            activity.PerformCreate(null);
            activity.PerformResume();
        });
    }

    public async Task DisposeAsync()
    {
        await Device.Dispatcher.InvokeAsync(() => ((IAsyncDisposable)App.Services).DisposeAsync().AsTask());
        await _server.DisposeAsync();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(_dataFolder, recursive: true);
    }

    /// <summary>Logs in through the login page's model, as a user would, and waits for the tabs.</summary>
    protected async Task<HomePage> LoginAsync(string username = "alex", string password = "Parent123")
    {
        var model = (LoginPageModel)(await WaitForPageAsync<LoginPage>()).BindingContext;
        await OnMainThreadAsync(() =>
        {
            model.LoginViewModel.EmailOrUsername = username;
            model.LoginViewModel.Password = password;
            return model.LoginCommand.ExecuteAsync(null);
        });

        return await WaitForPageAsync<HomePage>();
    }

    /// <summary>Waits until the shell shows a page of type TPage, and fails on an exception the app reported meanwhile.</summary>
    protected async Task<TPage> WaitForPageAsync<TPage>() where TPage : Page
    {
        var until = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            Assert.Empty(Device.Dispatcher.Faults);
            var page = await OnMainThreadAsync(() => Shell.Current?.CurrentPage);
            if (page is TPage shown)
            {
                return shown;
            }

            Assert.True(DateTime.UtcNow < until, $"{typeof(TPage).Name} not shown; the shell shows {page?.GetType().Name ?? "nothing"}.");
            await Task.Delay(50);
        }
    }

    protected async Task<T> OnMainThreadAsync<T>(Func<T> work)
    {
        T result = default!;
        await Device.Dispatcher.InvokeAsync(() => result = work());
        return result;
    }

    protected Task OnMainThreadAsync(Func<Task> work) => Device.Dispatcher.InvokeAsync(work);
}
