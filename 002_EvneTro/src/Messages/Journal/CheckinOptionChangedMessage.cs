namespace EvneTro.Messages.Journal;

/// <summary>
/// Carries no data: receivers re-read the check-in options.
/// </summary>
public sealed record CheckinOptionChangedMessage;
