namespace EvneTro.Services;

/// <summary>
/// Optional parameters representing scheduling constraints for the deferred invocation.
/// </summary>
public sealed class DeferredInvocationOptions
{
    /// <summary>
    /// User description of the deferred invocation.
    /// </summary>
    public required string UserDescription { get; init; }
    
    /// <summary>
    /// Id of the deferred invocation.
    /// If not specified a random id will be generated.
    /// </summary>
    public string InvocationId { get; init; } = Guid.NewGuid().ToString("D");

    /// <summary>
    /// Time at which the deferred invocation was scheduled for execution.
    /// Defaults to the request creation time to schedule immediate execution.
    /// </summary>
    public DateTimeOffset ScheduledAt { get; init; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// Dependencies of the deferred invocation.
    /// </summary>
    public List<string> DependsOnInvocationIds { get; init; } = [];
}
