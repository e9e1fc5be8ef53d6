// Stands in for the Pendo plugin's service: keeps the setup, the session's visitor and account, and every page that appears.
using Microsoft.Maui.Controls;

namespace PendoMAUIPlugin;

public sealed record PendoScreen(string ScreenId, string? VisitorId);

/// <summary>
/// Keeps the setup, session and screens in memory and sends nothing anywhere, whereas the Pendo
/// plugin reports sessions and screens to Pendo's service.
/// </summary>
public sealed class PendoService : IPendoService
{
    private readonly object _gate = new();
    private Application? _trackedApplication;

    public string? AppKey { get; private set; }
    public IReadOnlyDictionary<string, object> Options { get; private set; } = new Dictionary<string, object>();
    public bool IsSessionActive { get; private set; }
    public string? VisitorId { get; private set; }
    public string? AccountId { get; private set; }
    public IReadOnlyDictionary<string, object> VisitorData { get; private set; } = new Dictionary<string, object>();
    public IReadOnlyDictionary<string, object> AccountData { get; private set; } = new Dictionary<string, object>();
    public List<PendoScreen> Screens { get; } = [];

    public void Setup(string appKey, IDictionary<string, object>? options = null)
    {
        AppKey = appKey;
        Options = new Dictionary<string, object>(options ?? new Dictionary<string, object>());
        TrackScreens();
    }

    public void StartSession(string? visitorId, string? accountId, IDictionary<string, object>? visitorData, IDictionary<string, object>? accountData)
    {
        lock (_gate)
        {
            IsSessionActive = true;
            VisitorId = visitorId;
            AccountId = accountId;
            VisitorData = new Dictionary<string, object>(visitorData ?? new Dictionary<string, object>());
            AccountData = new Dictionary<string, object>(accountData ?? new Dictionary<string, object>());
        }

        TrackScreens();
    }

    public void EndSession()
    {
        lock (_gate)
        {
            IsSessionActive = false;
            VisitorId = null;
            AccountId = null;
            VisitorData = new Dictionary<string, object>();
            AccountData = new Dictionary<string, object>();
        }
    }

    private void TrackScreens()
    {
        var application = Application.Current;
        if (application is null || ReferenceEquals(application, _trackedApplication))
        {
            return;
        }

        if (_trackedApplication is not null)
        {
            _trackedApplication.PageAppearing -= OnPageAppearing;
        }

        _trackedApplication = application;
        application.PageAppearing += OnPageAppearing;
    }

    private void OnPageAppearing(object? sender, Page page)
    {
        lock (_gate)
        {
            Screens.Add(new PendoScreen(page.GetType().Name, VisitorId));
        }
    }
}
