/*
 * Keeps the auth and refresh tokens in an in-memory cache backed by platform secure storage, and
 * separately tracks Internet access. Token reads use only the cache, so InitializeAsync must load
 * stored values first. Writes update the cache at once and persist afterwards. The connectivity
 * waiter holds one completion source that finishes when Internet appears and is replaced after it
 * is lost, so callers can await the next reconnection.
 */
using System.Collections.Concurrent;
using IxtaTra.Client;
using IxtaTra.Client.Interfaces;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using EvneTro.Constants;

namespace EvneTro.Services;

public class CareTokensService : ITokensService
{
    private readonly ISecureStorage _secureStorage;
    /// <summary>
    /// Entries may be null: a token set to null stays cached as null while it is removed from
    /// storage.
    /// </summary>
    private readonly ConcurrentDictionary<string, string?> _cache;

    public CareTokensService(ISecureStorage secureStorage)
    {
        _secureStorage = secureStorage;
        _cache = new ConcurrentDictionary<string, string?>();
    }

    public async Task InitializeAsync()
    {
        var authToken = await _secureStorage.GetAsync(SecureStorageKeys.AuthToken);
        if (authToken is not null)
        {
            // TryAdd leaves an already cached value alone, so a token set before initialization
            // finishes is not overwritten by the older stored one.
            _cache.TryAdd(SecureStorageKeys.AuthToken, authToken);
        }

        var refreshToken = await _secureStorage.GetAsync(SecureStorageKeys.RefreshToken);
        if (refreshToken is not null)
        {
            _cache.TryAdd(SecureStorageKeys.RefreshToken, refreshToken);
        }
    }

    public Task SetTokensAsync(string? authToken, string? refreshToken)
    {
        // The cache changes synchronously, before the storage writes start, so the getters see the
        // new values while the returned task is still pending.
        _cache.AddOrUpdate(SecureStorageKeys.AuthToken, authToken, (_, _) => authToken);
        _cache.AddOrUpdate(SecureStorageKeys.RefreshToken, refreshToken, (_, _) => refreshToken);

        return Task.WhenAll(
            StoreAsync(SecureStorageKeys.AuthToken, authToken),
            StoreAsync(SecureStorageKeys.RefreshToken, refreshToken)
        );
    }

    public Task SetAuthTokenAsync(string? authToken)
    {
        _cache.AddOrUpdate(SecureStorageKeys.AuthToken, authToken, (_, _) => authToken);
        return StoreAsync(SecureStorageKeys.AuthToken, authToken);
    }

    /// <summary>
    /// Secure storage takes no null value, so a null token is removed from it instead.
    /// </summary>
    private Task StoreAsync(string key, string? value) =>
        value is null ? Task.FromResult(_secureStorage.Remove(key)) : _secureStorage.SetAsync(key, value);

    public string? GetAuthToken()
    {
        _cache.TryGetValue(SecureStorageKeys.AuthToken, out var authToken);
        return authToken;
    }

    public string? GetRefreshToken()
    {
        _cache.TryGetValue(SecureStorageKeys.RefreshToken, out var refreshToken);
        return refreshToken;
    }

    public void ClearTokens()
    {
        _cache.Clear();
        _secureStorage.Remove(SecureStorageKeys.AuthToken);
        _secureStorage.Remove(SecureStorageKeys.RefreshToken);
    }
}

public class ConnectivityWaiter : IConnectivityWaiter
{
    private readonly IConnectivity _connectivity;

    /// <summary>
    /// Completed while Internet access is known, and swapped for a pending instance after access is
    /// lost. It is read and replaced only under _lock.
    /// </summary>
    private TaskCompletionSource<bool> _connected;

    public ConnectivityWaiter(IConnectivity connectivity)
    {
        _connectivity = connectivity;
        _connected = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        connectivity.ConnectivityChanged += ConnectivityOnConnectivityChanged;

        lock (_lock)
        {
            if (connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                _connected.TrySetResult(true);
            }
        }
    }

    private void ConnectivityOnConnectivityChanged(object? sender, ConnectivityChangedEventArgs e)
    {
        lock (_lock)
        {
            if (e.NetworkAccess == NetworkAccess.Internet)
            {
                _connected.TrySetResult(true);
                return;
            }

            // Only a completed source is replaced. A pending one is kept, so callers already
            // waiting stay attached to the next Internet event.
            if (_connected.Task.IsCompleted)
            {
                _connected = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            }
        }
    }

    public Task WaitForInternet(CancellationToken cancellationToken = default)
    {
        if (_connectivity.NetworkAccess == NetworkAccess.Internet)
        {
            return Task.CompletedTask;
        }

        lock (_lock)
        {
            // Finishes when Internet returns or the token is cancelled, whichever comes first.
            // WhenAny does not throw, so the task alone does not tell which happened.
            return Task.WhenAny(_connected.Task, cancellationToken.AsTask());
        }
    }

    private readonly object _lock = new object();

    public IEnumerable<ConnectionProfile> ConnectionProfiles => _connectivity.ConnectionProfiles;
    public NetworkAccess NetworkAccess => _connectivity.NetworkAccess;

    /// <summary>
    /// Handlers attach straight to the wrapped connectivity source and get its events directly.
    /// </summary>
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged
    {
        add => _connectivity.ConnectivityChanged += value;
        remove => _connectivity.ConnectivityChanged -= value;
    }
}
