namespace EvneTro.PageModels.Popups;

/// <summary>
/// A popup that must not be dismissed, such as a forced upgrade, sets CloseOnScrimTap to false.
/// </summary>
public sealed record PopupOptions(bool CloseOnScrimTap = true);
