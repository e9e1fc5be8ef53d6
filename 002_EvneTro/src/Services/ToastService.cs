/*
 * Wraps toolkit snackbars as toasts and keeps at most one current toast together with a visibility
 * flag, both guarded by a lock. Show and SetIsVisible read or swap that state under the lock, then
 * run the UI work on the main thread.
 */
using CommunityToolkit.Maui.Alerts;
using EvneTro.Controls;

namespace EvneTro.Services;

/// <summary>
/// One toast at a time: a new one replaces the last, and hiding keeps the last toast so it can be
/// shown again once a page can show it.
/// </summary>
public sealed class ToastService : IToastService
{
    private static readonly TimeSpan _defaultDuration = TimeSpan.FromSeconds(3);

    private readonly object _lock = new();
    private ICrToast? _current;
    private bool _isVisible = true;

    public void Show(string message, TimeSpan? duration = null, ToastAction? toastAction = null, string icon = "\uE131")
    {
        var toast = BuildToast(message, duration, toastAction, icon);
        ICrToast? previous;
        bool isVisible;
        // The swap and the snapshot happen in one step, so each concurrent call dismisses the
        // toast it replaced.
        lock (_lock)
        {
            (previous, _current, isVisible) = (_current, toast, _isVisible);
        }

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // The replaced toast is dismissed before the new one appears.
            if (previous is not null)
            {
                await previous.Dismiss();
            }

            // While hidden, the new toast is only stored, and a later SetIsVisible(true) shows it.
            if (isVisible)
            {
                await toast.Show();
            }
        });
    }

    public void SetIsVisible(bool isVisible)
    {
        ICrToast? current;
        lock (_lock)
        {
            (_isVisible, current) = (isVisible, _current);
        }

        if (current is not null)
        {
            // The show or dismiss task is started but not awaited.
            MainThread.BeginInvokeOnMainThread(() => _ = isVisible ? current.Show() : current.Dismiss());
        }
    }

    public static ICrToast BuildToast(string message, TimeSpan? duration = null, ToastAction? toastAction = null, string icon = "\uE131")
    {
        // Without an action, a null action and an empty button text are passed. The duration
        // defaults to three seconds.
        var snackbar = Snackbar.Make(message, toastAction?.Action, toastAction?.Text ?? string.Empty, duration ?? _defaultDuration);
        return new CrToast(snackbar.Show, snackbar.Dismiss);
    }

    private sealed class CrToast(Func<CancellationToken, Task> show, Func<CancellationToken, Task> dismiss) : ICrToast
    {
        public Task Show(CancellationToken token = default) => show(token);

        public Task Dismiss(CancellationToken token = default) => dismiss(token);

        /// <summary>
        /// Disposing starts a dismiss without waiting for it.
        /// </summary>
        public void Dispose() => _ = dismiss(CancellationToken.None);
    }
}
