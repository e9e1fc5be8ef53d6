/*
 * Hosts the care API server in-process for the job tests and gives them connectors that log in to
 * it. StandInTests starts a fresh server on a free local port before each test and disposes it
 * afterwards. It also hands the server a Clock whose Offset can shift the server's time.
 * StandInConnector points ApiConnector at that address, keeps tokens in a MemoryTokens, and
 * refreshes the access token through AuthClient when asked to re-authenticate.
 */
using CareApi;
using IxtaTra.Client;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Interfaces;
using IxtaTra.Client.Requests;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace IxtaTra.Client.JobTests;

public sealed class Clock : TimeProvider
{
    public TimeSpan Offset { get; set; }

    /// <summary>
    /// Adds Offset to the system time, which lets a test move the server's clock without waiting;
    /// the offset starts at zero.
    /// </summary>
    public override DateTimeOffset GetUtcNow() => base.GetUtcNow() + Offset;
}

public sealed class MemoryTokens : ITokensService
{
    private string? _auth, _refresh;

    public Task InitializeAsync() => Task.CompletedTask;

    public Task SetTokensAsync(string authToken, string refreshToken)
    {
        (_auth, _refresh) = (authToken, refreshToken);
        return Task.CompletedTask;
    }

    public Task SetAuthTokenAsync(string authToken)
    {
        _auth = authToken;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Before any tokens are set this returns null.
    /// </summary>
    public string GetAuthToken() => _auth!;

    public string GetRefreshToken() => _refresh!;

    public void ClearTokens() => (_auth, _refresh) = (null, null);
}

/// <summary>
/// The connector uses TimeProvider.System, so the Clock offset changes only the server's time and
/// not the client's.
/// </summary>
public sealed class StandInConnector(Uri baseAddress, MemoryTokens tokens) : ApiConnector(TimeProvider.System, tokens)
{
    public MemoryTokens Tokens { get; } = tokens;

    public int Refreshes { get; private set; }

    protected override HttpClient Client { get; } = new() { BaseAddress = baseAddress };

    protected override string BaseUrl => baseAddress.ToString();

    protected override TimeSpan Timeout => TimeSpan.FromSeconds(30);

    /// <summary>
    /// Refreshes over this same connector and stores only the new access token, keeping the refresh
    /// token. Each success adds one to Refreshes, and an ApiException turns into false.
    /// </summary>
    protected override async Task<bool> AttemptReAuthentication()
    {
        try
        {
            var response = await new AuthClient(this).RefreshTokenAsync();
            await Tokens.SetAuthTokenAsync(response.AccessToken);
            Refreshes++;
            return true;
        }
        catch (ApiException)
        {
            return false;
        }
    }
}

/// <summary>
/// Hosts the care API stand-in on 127.0.0.1 with a free port, one per test.
/// </summary>
public abstract class StandInTests : IAsyncLifetime
{
    protected const string ParentId = "64a000000000000000000001";

    private WebApplication _app = null!;

    protected Clock Clock { get; } = new();

    protected Uri BaseAddress { get; private set; } = null!;

    protected Store Store => _app.Services.GetRequiredService<Store>();

    public async Task InitializeAsync()
    {
        // Port 0 lets the OS pick a free port, so tests don't collide, and the server reads time
        // from this test's Clock.
        _app = CareApiServer.Create(["--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning"], Clock);
        await _app.StartAsync();
        // The trailing slash makes relative request paths resolve beneath the server address.
        BaseAddress = new Uri(_app.Urls.First() + "/");
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();

    /// <summary>
    /// A connector that is not logged in and has an empty token store.
    /// </summary>
    protected StandInConnector Connector() => new(BaseAddress, new MemoryTokens());

    protected async Task<StandInConnector> LogInAsync(string username = "alex", string password = "Parent123")
    {
        var connector = Connector();
        // Logs in with the default parent account unless other credentials are given, and stores
        // both returned tokens for later calls.
        var tokens = await new AuthClient(connector).LoginAsync(new LoginRequest(username, password));
        await connector.Tokens.SetTokensAsync(tokens.AccessToken, tokens.RefreshToken);
        return connector;
    }

    /// <summary>
    /// Returns the code from the most recent Outbox message sent to that address; Enumerable.Last
    /// throws if there is none.
    /// </summary>
    protected string LastCodeSentTo(string email) => Store.Outbox.Last(m => m.To == email).Code;
}
