using EvneTro.ViewModels;

namespace EvneTro.Messages;

/// <summary>
/// Sent by the media templates when a file is deleted, opened in the gallery or selected there.
/// </summary>
public sealed record MediaManagerDeleteMessage(MediaViewModel Value);
