using System.Reflection;
using Android.Runtime;
using CareApi;
using DevExpress.Maui.Controls;
using EvneTro;
using EvneTro.Controls;
using EvneTro.PageModels.Login;
using EvneTro.Pages;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;
using Plugin.Firebase.CloudMessaging;
using StandIn;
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
    private MainActivity _activity = null!;

    protected StandInDevice Device { get; private set; } = null!;

    protected MainApplication App { get; private set; } = null!;

    protected MainActivity Activity => _activity;

    protected Store Store => _server.Services.GetRequiredService<Store>();

    /// <summary>The care API stand-in's clock: Advance moves it on, so its tokens and codes expire.</summary>
    protected ServerClock Clock { get; } = new();

    public async Task InitializeAsync()
    {
        _server = CareApiServer.Create(["--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning"], Clock);
        await _server.StartAsync();
        Environment.SetEnvironmentVariable("CARE_API_URL", _server.Urls.First());
        await Firebase.Messaging.FirebaseMessaging.Instance.DeleteToken();
        await StartAppAsync();
    }

    /// <summary>Closes the app and starts it again on the same data folder, as after a restart of the phone app.</summary>
    protected async Task RestartAsync()
    {
        await Device.Dispatcher.InvokeAsync(() => ((IAsyncDisposable)App.Services).DisposeAsync().AsTask());
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        await StartAppAsync();
    }

    private async Task StartAppAsync()
    {
        // A new process: no popup of an earlier run is on screen, no push handler of its activity is attached.
        DXPopup.Opened.ToList().ForEach(popup => popup.IsOpen = false);
        lock (SystemUi.Alerts) SystemUi.Alerts.Clear();
        foreach (var handler in new[] { "TokenChanged", "NotificationReceived", "NotificationTapped", "Error" })
        {
            typeof(FirebaseCloudMessagingImplementation).GetField(handler, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(FirebaseCloudMessagingImplementation.Instance, null);
        }
        typeof(MainActivity).GetField("_firebaseHandlersAttached", BindingFlags.Static | BindingFlags.NonPublic)!.SetValue(null, false);

        Device = DeviceStandIns.Install(_dataFolder);
        await Device.Dispatcher.InvokeAsync(() =>
        {
            App = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            App.OnCreate();
            _activity = new MainActivity();
            _activity.PerformCreate(null);
            _activity.PerformResume();
        });
    }

    public async Task DisposeAsync()
    {
        await Device.Dispatcher.InvokeAsync(() => ((IAsyncDisposable)App.Services).DisposeAsync().AsTask());
        // The process-wide messenger outlives this app here, unlike on a phone: the next test's app starts without its recipients.
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Reset();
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

    /// <summary>
    /// Taps the tab of TPage on the tab bar of the page shown, and waits for its page. The tap is repeated while the
    /// start-up's own navigation to the home tab may still be finishing, as a user taps again.
    /// </summary>
    protected async Task<TPage> GoToTabAsync<TPage>() where TPage : Page
    {
        for (var tries = 0; ; tries++)
        {
            await OnMainThreadAsync(() =>
            {
                var bar = Shell.Current.CurrentPage.GetVisualTreeDescendants().OfType<ShellNavigationBar>().Single();
                Tap(bar.Children.OfType<View>().Single(tab => Nalu.Navigation.GetPageType((ShellContent)tab.BindingContext) == typeof(TPage)));
            });
            for (var until = DateTime.UtcNow.AddSeconds(5); DateTime.UtcNow < until; await Task.Delay(50))
            {
                if (await OnMainThreadAsync(() => Shell.Current?.CurrentPage) is TPage shown)
                    return shown;
            }

            Assert.True(tries < 3, $"{typeof(TPage).Name} not shown.");
        }
    }

    /// <summary>The user's tap on a view: its tap gesture runs its command.</summary>
    protected static void Tap(View view)
    {
        var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().Single();
        if (tap.Command?.CanExecute(tap.CommandParameter) == true)
            tap.Command.Execute(tap.CommandParameter);
    }

    /// <summary>Leaves the app as the home button does: the activity is paused and stopped (App.OnSleep).</summary>
    protected Task SendToBackgroundAsync() => OnMainThreadAsync(() =>
    {
        _activity.PerformPause();
        _activity.PerformStop();
        return Task.CompletedTask;
    });

    /// <summary>Returns to the app: the stopped activity is restarted and resumed (App.OnResume).</summary>
    protected Task BringToForegroundAsync() => OnMainThreadAsync(() =>
    {
        _activity.PerformResume();
        return Task.CompletedTask;
    });

    protected async Task<T> OnMainThreadAsync<T>(Func<T> work)
    {
        T result = default!;
        await Device.Dispatcher.InvokeAsync(() => result = work());
        return result;
    }

    protected Task OnMainThreadAsync(Func<Task> work) => Device.Dispatcher.InvokeAsync(work);

    protected Task OnMainThreadAsync(Action work) => OnMainThreadAsync(() => { work(); return Task.CompletedTask; });
}

public sealed class ServerClock : TimeProvider
{
    private TimeSpan _ahead;

    public void Advance(TimeSpan by) => _ahead += by;

    public override DateTimeOffset GetUtcNow() => base.GetUtcNow() + _ahead;
}
