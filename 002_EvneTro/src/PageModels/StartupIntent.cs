namespace EvneTro.PageModels;

/// <summary>
/// Intents without data tell InitializationPage why it is shown.
/// </summary>
public sealed record StartupIntent;
