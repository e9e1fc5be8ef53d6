namespace EvneTro.Services;

/// <summary>
/// Wraps a stored procedure payload with its scheduling data. Its factory methods are the only way
/// handlers build results.
/// </summary>
public sealed class DeferredInvocation<TInvocation> : IDeferredInvocation
    where TInvocation : class
{
    /// <inheritdoc />
    object IDeferredInvocation.Invocation => Invocation;

    /// <summary>
    /// The unique identifier of the invocation procedure.
    /// </summary>
    public required string InvocationId { get; init; }
    /// <summary>
    /// The time this procedure is scheduled for execution.
    /// </summary>
    public required DateTimeOffset ScheduledAt { get; set; }
    /// <summary>
    /// The time this procedure was created.
    /// </summary>
    public required DateTimeOffset CreatedAt { get; set; }
    /// <summary>
    /// The actual procedure payload that needs to be processed.
    /// </summary>
    public required TInvocation Invocation { get; init; }
    /// <summary>
    /// The amount of times this procedure already failed.
    /// </summary>
    /// <remarks>
    /// This count is incremented by DeferredProcedures and cannot be changed.
    /// </remarks>
    public required int RetryCount { get; init; }
    
    /// <inheritdoc />
    public IDeferredInvocationResult Success() => new DeferredInvocationResult<TInvocation>(true, this);

    /// <inheritdoc />
    public IDeferredInvocationResult Yield() => new DeferredInvocationResult<TInvocation>(false, this, false);

    /// <inheritdoc />
    public IFluentDeferredInvocationResult<TInvocation> Failure() => new DeferredInvocationResult<TInvocation>(false, this);
}
