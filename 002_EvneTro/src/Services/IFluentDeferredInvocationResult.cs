/*
 * Builds a deferred invocation result in builder style; each method returns the interface, so
 * calls chain, for example WithException then RetryAfter. Because TInvocation is contravariant, a
 * result typed for a base payload can stand in where one for a derived payload is expected.
 */
namespace EvneTro.Services;

public interface IFluentDeferredInvocationResult<in TInvocation> : IDeferredInvocationResult
        where TInvocation : class
{
    IFluentDeferredInvocationResult<TInvocation> WithInvocation(TInvocation invocation);

    IFluentDeferredInvocationResult<TInvocation> WithException(Exception exception);

    IFluentDeferredInvocationResult<TInvocation> WithMaxRetries(int maxRetries, object? abandonInfo = null);

    IFluentDeferredInvocationResult<TInvocation> Abandon(object? abandonInfo = null);

    IFluentDeferredInvocationResult<TInvocation> Retry();

    IFluentDeferredInvocationResult<TInvocation> RetryAfter(TimeSpan delay);

    IFluentDeferredInvocationResult<TInvocation> RetryAt(DateTimeOffset retryAt);

    IFluentDeferredInvocationResult<TInvocation> RetryBackoff(TimeSpan delay, double factor = 2.0);
}
