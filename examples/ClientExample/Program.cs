// Logs in to the care API (the stand-in in stubs/CareApi) and prints the user's journal entries and assigned lessons.
// Usage: dotnet run --project examples/ClientExample -- [url] [username] [password]; the url may also come from CARE_API_URL.
using IxtaTra.Client;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Interfaces;
using IxtaTra.Client.Requests;
using IxtaTra.Client.Requests.Journal;

// The first argument wins, then CARE_API_URL, then a local default.
var url = args.ElementAtOrDefault(0) ?? Environment.GetEnvironmentVariable("CARE_API_URL") ?? "http://127.0.0.1:5000";
var connector = new ExampleConnector(new Uri(url.TrimEnd('/') + "/"), new MemoryTokens());

// The login runs before any token is stored; the username and password take defaults when the
// second or third argument is missing.
var tokens = await new AuthClient(connector).LoginAsync(new LoginRequest(args.ElementAtOrDefault(1) ?? "alex", args.ElementAtOrDefault(2) ?? "Parent123"));
// The connector was given this same MemoryTokens, so later calls through it see the stored pair.
await connector.Tokens.SetTokensAsync(tokens.AccessToken, tokens.RefreshToken);
var user = await new AuthClient(connector).GetUserInfoAsync();
Console.WriteLine($"Signed in as {user.FullName} ({user.Organization?.Name})");

Console.WriteLine("Journal entries:");
foreach (var entry in (await new JournalClient(connector).GetJournalEntriesByOwnerIdAsync(new JournalEntryGetRequest(null))).JournalEntries)
{
    Console.WriteLine($"  {entry.CreatedAt:yyyy-MM-dd} [{entry.EntryStatus}] {entry.Content.Title} ({entry.CommentCount} comments)");
}

Console.WriteLine("Assigned lessons:");
foreach (var lesson in (await new LessonClient(connector).GetAssignedLessonsAsync()).Lessons)
{
    Console.WriteLine($"  {(lesson.IsModule ? "module" : "lesson")} {lesson.Title} ({lesson.ContentArea.Title}) {lesson.CompletionPercentage}%");
}

/// <summary>
/// Holds the tokens in memory only for this run; before SetTokensAsync, or after ClearTokens, both
/// getters return null.
/// </summary>
sealed class MemoryTokens : ITokensService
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

    public string GetAuthToken() => _auth!;

    public string GetRefreshToken() => _refresh!;

    public void ClearTokens() => (_auth, _refresh) = (null, null);
}

/// <summary>
/// Supplies ApiConnector with one HttpClient on the given base address, its base URL and a
/// 30-second timeout.
/// </summary>
sealed class ExampleConnector(Uri baseAddress, MemoryTokens tokens) : ApiConnector(TimeProvider.System, tokens)
{
    public MemoryTokens Tokens { get; } = tokens;

    protected override HttpClient Client { get; } = new() { BaseAddress = baseAddress };

    protected override string BaseUrl => baseAddress.ToString();

    protected override TimeSpan Timeout => TimeSpan.FromSeconds(30);

    /// <summary>
    /// Gets a new access token through AuthClient and stores only that, keeping the refresh token;
    /// an ApiException gives false, and any other exception propagates.
    /// </summary>
    protected override async Task<bool> AttemptReAuthentication()
    {
        try
        {
            var response = await new AuthClient(this).RefreshTokenAsync();
            await Tokens.SetAuthTokenAsync(response.AccessToken);
            return true;
        }
        catch (IxtaTra.Client.Exceptions.ApiException)
        {
            return false;
        }
    }
}
