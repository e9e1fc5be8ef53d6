namespace EvneTro.Messages;

/// <summary>
/// Sent when the app goes to the background or returns from it.
/// </summary>
public sealed record ApplicationStateChangedMessage(ApplicationState Value);
