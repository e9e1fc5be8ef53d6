namespace EvneTro.Messages;

/// <summary>
/// Asks a page to scroll its collection view to the item at Value; sent with the page model's
/// name as token.
/// </summary>
public sealed record CollectionViewScrollToMessage(int Value);
