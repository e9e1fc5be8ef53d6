// Stands in for CommunityToolkit.Maui.Alerts' Snackbar: a message with an optional action button, shown at the bottom of the
// screen until its time runs out or it is dismissed; Visible lists the ones on screen.
namespace CommunityToolkit.Maui.Alerts;

/// <summary>
/// Show puts the snackbar in a shared, locked list until a Duration timer fires or Dismiss cancels
/// that timer.
/// </summary>
public sealed class Snackbar
{
    private static readonly List<Snackbar> s_visible = [];
    private CancellationTokenSource? _shown;

    private Snackbar(string text, Action? action, string actionButtonText, TimeSpan duration)
    {
        Text = text;
        Action = action;
        ActionButtonText = actionButtonText;
        Duration = duration;
    }

    public static IReadOnlyList<Snackbar> Visible
    {
        get
        {
            lock (s_visible)
                return s_visible.ToList();
        }
    }

    public string Text { get; }

    /// <summary>
    /// This stub never runs it; the toolkit runs it when the action button is tapped.
    /// </summary>
    public Action? Action { get; }

    public string ActionButtonText { get; }

    public TimeSpan Duration { get; }

    public static Snackbar Make(string message, Action? action = null, string actionButtonText = "OK", TimeSpan? duration = null) =>
        new(message, action, actionButtonText, duration ?? TimeSpan.FromSeconds(3));

    public Task Show(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        var shown = _shown = new CancellationTokenSource();
        lock (s_visible)
            s_visible.Add(this);
        _ = Task.Delay(Duration, shown.Token).ContinueWith(_ => Hide(shown), TaskScheduler.Default);
        return Task.CompletedTask;
    }

    public Task Dismiss(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        if (_shown is { } shown)
            Hide(shown);
        return Task.CompletedTask;
    }

    private void Hide(CancellationTokenSource shown)
    {
        shown.Cancel();
        lock (s_visible)
            s_visible.Remove(this);
    }
}
