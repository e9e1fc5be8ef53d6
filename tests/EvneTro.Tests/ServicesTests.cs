using CareApi;
using Cr.Mobile.Clinical.Services;
using EvneTro.Client;
using EvneTro.Core.Models;
using EvneTro.Core.Utilities;
using EvneTro.Data;
using EvneTro.Data.Journal;
using EvneTro.Models;
using EvneTro.Services;
using IxtaTra.Client;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Interfaces;
using IxtaTra.Client.Requests;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using Sentry;
using Sentry.Extensibility;

namespace EvneTro.Tests;

/// <summary>
/// The app's connector, authentication and download services against the care API stand-in on
/// 127.0.0.1, reached through the Local environment's setting.
/// </summary>
public sealed class ServicesTests : DataFolder, IAsyncLifetime
{
    private WebApplication _server = null!;
    private ServiceProvider _services = null!;

    public async Task InitializeAsync()
    {
        // Port 0 lets the operating system pick a free port; the bound address is read from
        // _server.Urls once the server has started.
        _server = CareApiServer.Create(["--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning"]);
        await _server.StartAsync();
        // Set after StartAsync because only then is the real port known, and before any service is
        // resolved.
        Environment.SetEnvironmentVariable("CARE_API_URL", _server.Urls.First());
        _services = new ServiceCollection()
            .AddSingleton<IObservabilityService, ObservabilityService>()
            .AddSingleton<ICareEnvironmentService, CareEnvironmentService>()
            .AddSingleton<ISecureStorage, MemorySecureStorage>()
            .AddSingleton<ITokensService, CareTokensService>()
            .AddSingleton(TimeProvider.System)
            .AddSingleton<IHub>(HubAdapter.Instance)
            .AddSingleton<IApiConnector, CareApiMobileConnector>()
            .AddSingleton<IAuthClient, AuthClient>()
            .AddSingleton<IUserClient, UserClient>()
            .AddSingleton<IAuthenticationService, AuthenticationService>()
            .AddSingleton<IJournalClient, JournalClient>()
            .AddSingleton<ILocalStorage, LocalStorage>()
            .AddSingleton(MobileMapperConfiguration.CreateMapper())
            .AddSingleton<IDownloadService, DownloadService>()
            .AddSynchronizedDbContextPool<CareDbContext, CareDbContextOptionsConfigurator>()
            .BuildServiceProvider();
    }

    public async Task DisposeAsync()
    {
        Environment.SetEnvironmentVariable("CARE_API_URL", null);
        await _services.DisposeAsync();
        await _server.DisposeAsync();
    }

    private IAuthenticationService Auth => _services.GetRequiredService<IAuthenticationService>();

    private ITokensService Tokens => _services.GetRequiredService<ITokensService>();

    /// <summary>
    /// Rows: only a success stores an auth token; a successful login that needs onboarding, and
    /// every failure here, report that onboarding is needed.
    /// </summary>
    [Theory]
    [InlineData("alex", "Parent123", LoginResult.Success, false)]
    [InlineData("casey.m", "Onboard123", LoginResult.Success, true)]
    [InlineData("alex", "wrong", LoginResult.WrongCredentials, true)]
    [InlineData("dr.hale", "Staff1234", LoginResult.NotParentEmail, true)]
    [InlineData("nobody", "Parent123", LoginResult.InvalidUser, true)]
    public async Task LoginMapsTheServersErrorNamesAndDecidesOnboarding(string username, string password, LoginResult expected, bool onboard)
    {
        var result = await Auth.LoginAsync(new LoginRequest(username, password));

        Assert.Equal(expected, result);
        Assert.Equal(expected == LoginResult.Success, Tokens.GetAuthToken() is not null);
        Assert.Equal(onboard, Auth.ShouldUserBeOnboarded());
    }

    [Fact]
    public async Task RejectedAccessTokenIsRenewedWithTheRefreshTokenAndTheCallRetried()
    {
        await Auth.LoginAsync(new LoginRequest("alex", "Parent123"));
        // Overwriting the access token with a value the server rejects makes the connector renew
        // it with the refresh token and repeat the call.
        await Tokens.SetAuthTokenAsync("expired");

        var user = await _services.GetRequiredService<IAuthClient>().GetUserInfoAsync();

        Assert.Equal("alex", user.Username);
        Assert.NotEqual("expired", Tokens.GetAuthToken());
    }

    [Fact]
    public async Task ANullTokenIsRemovedFromSecureStorage()
    {
        await Tokens.SetTokensAsync("auth", "refresh");

        // Called on CareTokensService directly to pass a null refresh token.
        await ((CareTokensService)Tokens).SetTokensAsync("auth", null);

        Assert.Null(Tokens.GetRefreshToken());
        // The key itself must be gone from secure storage, not just the in-memory value.
        Assert.Null(await _services.GetRequiredService<ISecureStorage>().GetAsync("RefreshToken"));
    }

    [Fact]
    public async Task LoginDownloadsStoreTheTemplatesAndTheUsersEntriesAndReportAFailedDownload()
    {
        // The downloads write to the database, so it is migrated first.
        await _services.GetRequiredService<IAppDbContextMigrator>().MigrateAsync();
        await Auth.LoginAsync(new LoginRequest("alex", "Parent123"));
        var downloads = _services.GetRequiredService<IDownloadService>();

        Assert.True(await downloads.DownloadJournalTemplatesAsync());
        Assert.True(await downloads.DownloadJournalEntriesAsync());
        // With the server stopped, the download reports failure by returning false.
        await _server.StopAsync();
        Assert.False(await downloads.DownloadJournalEntriesAsync());

        // Compares against the server's own Store; entries are filtered to alex's, since only the
        // logged-in user's entries are downloaded.
        var store = _server.Services.GetRequiredService<Store>();
        var alex = store.Users.Single(u => u.Username == "alex").Id;
        using var unitOfWork = _services.GetRequiredService<IUnitOfWorkFactory<CareDbContext>>().Create();
        var templates = await unitOfWork.ReadAsync(db => db.Query<JournalTemplateEntity>().Select(t => t.Id.ToString()));
        var entries = await unitOfWork.ReadAsync(db => db.Query<JournalEntryEntity>().Select(e => e.Id.ToString()));
        Assert.Equal(store.JournalTemplates.Select(t => (string)t!["id"]!).Order(), templates.Order());
        Assert.Equal(store.Entries.Where(e => e.OwnerId == alex).Select(e => e.Id).Order(), entries.Order());
    }

    [Fact]
    public async Task MutexTaskFactoryRunsOnceForConcurrentCallersAndAgainAfterwards()
    {
        var runs = 0;
        var gate = new TaskCompletionSource<int>();
        // The lambda reads gate each time it runs, so reassigning it below changes what the next
        // run returns.
        var factory = new MutexTaskFactory<int>(() =>
        {
            runs++;
            return gate.Task;
        });

        var first = factory.RunAsync();
        var second = factory.RunAsync();
        gate.SetResult(1);
        gate = new TaskCompletionSource<int>();
        gate.SetResult(2);

        // Trace: both calls came before the gate completed and share one task (1, one run); the
        // later call starts a new run with the new gate (2, two runs).
        Assert.Same(first, second);
        Assert.Equal(1, await second);
        Assert.Equal(2, await factory.RunAsync());
        Assert.Equal(2, runs);
    }
}
