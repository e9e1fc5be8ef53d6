/*
 * Runs one deferred invocation of a given payload type and reports its result.
 */
namespace EvneTro.Services;

public interface IDeferredProcedure<TInvocation>
    where TInvocation : class
{
    Task<IDeferredInvocationResult> InvokeAsync(DeferredInvocation<TInvocation> invocation, CancellationToken cancellationToken = default);
}
