/*
 * Test doubles for ApiConnectorTests. TestConnector routes ApiConnector through a FakeHandler
 * under a fixed base URL, with a timeout that can be changed and a re-authentication that always
 * succeeds. FakeHandler answers each request with the next scripted reply and records every
 * request and response. FakeTokens returns whatever the test puts in Auth and Refresh.
 * ZoneTimeProvider fixes the local time zone.
 */
using System.Net;
using IxtaTra.Client.Interfaces;

namespace IxtaTra.Client.Tests;

/// <summary>
/// 001's ApiConnector over an HttpClient whose handler answers from a script and keeps what was sent.
/// </summary>
internal sealed class TestConnector(FakeTokens tokens, TimeZoneInfo localZone)
    : ApiConnector(new ZoneTimeProvider(localZone), tokens)
{
    public FakeHandler Handler { get; } = new();
    public int ReAuthentications { get; private set; }

    /// <summary>
    /// Built on first use and kept in the backing field, so every request goes through the same
    /// Handler.
    /// </summary>
    protected override HttpClient Client => field ??= new HttpClient(Handler) { BaseAddress = new Uri(BaseUrl) };
    protected override string BaseUrl => "http://care.test/api/";
    public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Read on each access, so a test can shorten the timeout after the connector is built.
    /// </summary>
    protected override TimeSpan Timeout => RequestTimeout;

    /// <summary>
    /// Always succeeds, and swaps in "renewed-token" so the retried request carries a different
    /// Authorization header.
    /// </summary>
    protected override Task<bool> AttemptReAuthentication()
    {
        ReAuthentications++;
        tokens.Auth = "renewed-token";
        return Task.FromResult(true);
    }
}

internal sealed class FakeHandler : HttpMessageHandler
{
    /// <summary>
    /// One factory per expected request, used first in, first out. Each factory gets the request's
    /// cancellation token. Queue.Dequeue throws when the script runs out.
    /// </summary>
    private readonly Queue<Func<CancellationToken, Task<HttpResponseMessage>>> _replies = new();
    public List<SentRequest> Sent { get; } = [];
    public List<HttpResponseMessage> Replied { get; } = [];

    public FakeHandler Reply(HttpStatusCode status, string body = "{}")
    {
        // Every call to Reply builds its own response object, so each reply can be read or
        // disposed separately.
        _replies.Enqueue(_ => Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body) }));
        return this;
    }

    public FakeHandler Fail(Exception exception)
    {
        // The exception is thrown only when the matching request is sent, not when it is queued.
        _replies.Enqueue(_ => throw exception);
        return this;
    }

    /// <summary>Answers only when the request is cancelled.</summary>
    public FakeHandler Hang()
    {
        _replies.Enqueue(async token =>
        {
            // Nothing but cancellation ends the delay, and then Task.Delay throws
            // TaskCanceledException, so the null return is never reached.
            await Task.Delay(Timeout.Infinite, token);
            return null!;
        });
        return this;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // The request is recorded before a reply is taken, so requests that fail or hang still
        // show up in Sent. Multi-value headers are joined with commas.
        Sent.Add(new SentRequest(request.RequestUri!, request.Headers.ToDictionary(h => h.Key, h => string.Join(",", h.Value)),
            request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken)));
        var reply = await _replies.Dequeue()(cancellationToken);
        // Replies are kept so that tests can check whether the connector disposed a response it
        // didn't read.
        Replied.Add(reply);
        return reply;
    }
}

internal sealed record SentRequest(Uri Uri, IReadOnlyDictionary<string, string> Headers, string? Body);

internal sealed class FakeTokens : ITokensService
{
    public string? Auth { get; set; }
    public string? Refresh { get; set; }

    public Task InitializeAsync() => Task.CompletedTask;
    /// <summary>
    /// Stored tokens are ignored; tests set Auth and Refresh directly.
    /// </summary>
    public Task SetTokensAsync(string authToken, string refreshToken) => Task.CompletedTask;
    public Task SetAuthTokenAsync(string authToken) => Task.CompletedTask;
    public string GetAuthToken() => Auth!;
    public string GetRefreshToken() => Refresh!;
    public void ClearTokens() { }
}

internal sealed class ZoneTimeProvider(TimeZoneInfo localZone) : TimeProvider
{
    /// <summary>
    /// Only the local zone is replaced; the current time still comes from the base TimeProvider.
    /// </summary>
    public override TimeZoneInfo LocalTimeZone => localZone;
}
