namespace EvneTro.Services;

/// <summary>
/// One call to queue. A trigger reusing the InvocationId of a queued call replaces it, and the call
/// waits until every invocation in DependsOnInvocationIds has run.
/// </summary>
public sealed record InvocationTrigger(
        object Invocation,
        string UserDescription,
        string? InvocationId = null,
        DateTimeOffset? ScheduledAt = null,
        IReadOnlyList<string>? DependsOnInvocationIds = null);
