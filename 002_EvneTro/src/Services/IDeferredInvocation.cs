/*
 * Describes a queued invocation: its id, creation and schedule times, retry count and payload.
 */
namespace EvneTro.Services;

public interface IDeferredInvocation
{
    string InvocationId { get; }

    DateTimeOffset ScheduledAt { get; }

    DateTimeOffset CreatedAt { get; }

    int RetryCount { get; }

    object Invocation { get; }
}
