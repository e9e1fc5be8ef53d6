/*
 * Holds the outcome of one deferred procedure run. It is created by DeferredInvocation's Success,
 * Yield or Failure and then refined with chained calls. Each fluent method changes this same
 * object and returns it, so a later call overwrites what an earlier one set. Retry, RetryAfter,
 * RetryAt and RetryBackoff set ShouldRetry and a ScheduledAt time, and Abandon clears both.
 */
namespace EvneTro.Services;

/// <summary>
/// the result of invoking a deferred procedure.
/// </summary>
internal class DeferredInvocationResult<TInvocation> : IFluentDeferredInvocationResult<TInvocation> where TInvocation : class
{
    private readonly DeferredInvocation<TInvocation> _invocation;

    /// <summary>
    /// Success passes true and Failure passes false. Yield passes false with countAsFailure false,
    /// so a yielded run is neither a success nor a counted failure.
    /// </summary>
    public DeferredInvocationResult(bool isSuccess, DeferredInvocation<TInvocation> invocation, bool countAsFailure = true)
    {
        IsSuccess = isSuccess;
        _invocation = invocation;
        CountAsFailure = countAsFailure;
    }

    /// <inheritdoc />
    public TInvocation? InvocationOverride { get; private set; }

    /// <inheritdoc />
    object? IDeferredInvocationResult.InvocationOverride => InvocationOverride;

    /// <inheritdoc />
    public Exception? Exception { get; private set; }

    /// <inheritdoc />
    public DateTimeOffset? ScheduledAt { get; private set; }
    
    /// <inheritdoc />
    public bool ShouldRetry { get; private set; }

    /// <inheritdoc />
    public bool CountAsFailure { get; }

    /// <inheritdoc />
    public bool IsSuccess { get; }
    
    /// <inheritdoc />
    public object? AbandonInfo { get; private set; }

    /// <inheritdoc />
    public IFluentDeferredInvocationResult<TInvocation> WithInvocation(TInvocation invocation)
    {
        InvocationOverride = invocation;
        return this;
    }

    /// <inheritdoc />
    public IFluentDeferredInvocationResult<TInvocation> WithException(Exception exception)
    {
        Exception = exception;
        return this;
    }

    /// <inheritdoc />
    public IFluentDeferredInvocationResult<TInvocation> WithMaxRetries(int maxRetries, object? abandonInfo = null)
    {
        // With maxRetries 3, a RetryCount of 0 to 2 leaves the result unchanged, and from 3 on it
        // is abandoned.
        if (_invocation.RetryCount < maxRetries)
        {
            return this;
        }
        
        // Chain this after any Retry call, because Abandon clears ShouldRetry and ScheduledAt. A
        // Retry called afterwards would bring them back.
        return Abandon(abandonInfo);
    }

    /// <inheritdoc />
    public IFluentDeferredInvocationResult<TInvocation> Abandon(object? abandonInfo = null)
    {
        ShouldRetry = false;
        ScheduledAt = null;
        AbandonInfo = abandonInfo;
        return this;
    }

    /// <inheritdoc />
    public IFluentDeferredInvocationResult<TInvocation> Retry()
    {
        ScheduledAt = DateTimeOffset.UtcNow;
        ShouldRetry = true;
        return this;
    }

    /// <inheritdoc />
    public IFluentDeferredInvocationResult<TInvocation> RetryAfter(TimeSpan delay)
    {
        ScheduledAt = DateTimeOffset.UtcNow + delay;
        ShouldRetry = true;
        return this;
    }

    /// <inheritdoc />
    public IFluentDeferredInvocationResult<TInvocation> RetryAt(DateTimeOffset retryAt)
    {
        ScheduledAt = retryAt;
        ShouldRetry = true;
        return this;
    }

    /// <inheritdoc />
    public IFluentDeferredInvocationResult<TInvocation> RetryBackoff(
        TimeSpan delay, double factor = 2)
    {
        // The delay grows by factor raised to the prior retry count. For example, 5 seconds with
        // factor 2 and RetryCount 3 gives 5 × 8 = 40 seconds from now.
        ScheduledAt = DateTimeOffset.UtcNow + (delay * Math.Pow(factor, _invocation.RetryCount));
        ShouldRetry = true;
        return this;
    }
}
