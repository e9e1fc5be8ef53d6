namespace EvneTro.Messages.Journal;

/// <summary>
/// Carries no data: receivers re-read the comment count.
/// </summary>
public sealed record CommentsUpdatedMessage;
