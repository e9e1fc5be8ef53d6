/*
 * Outcome of one deferred invocation: success, failure, retry schedule, replacement payload and
 * abandonment info.
 */
namespace EvneTro.Services;

public interface IDeferredInvocationResult
{
    object? InvocationOverride { get; }

    Exception? Exception { get; }

    DateTimeOffset? ScheduledAt { get; }

    bool ShouldRetry { get; }

    bool CountAsFailure { get; }

    bool IsSuccess { get; }

    object? AbandonInfo { get; }
}
