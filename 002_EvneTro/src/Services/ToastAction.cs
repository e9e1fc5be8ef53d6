namespace EvneTro.Services;

/// <summary>
/// A button shown on a toast: its text and what a tap on it runs.
/// </summary>
public sealed record ToastAction(string Text, Action Action);
