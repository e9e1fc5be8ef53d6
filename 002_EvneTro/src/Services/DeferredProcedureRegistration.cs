using EvneTro.Data.DeferredInvocations;

namespace EvneTro.Services;

internal sealed record DeferredProcedureRegistration(
        Func<DeferredProcedures, DeferredInvocationEntity, CancellationToken, Task<IDeferredInvocationResult>> InvokeAsync);
