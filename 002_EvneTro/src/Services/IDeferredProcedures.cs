/*
 * Exposes the pending deferred invocations and enqueues triggers, returning a read-only list of
 * strings.
 */
using EvneTro.ViewModels;

namespace EvneTro.Services;

public interface IDeferredProcedures
{
    IReadOnlySynchronizedObservableCollection<PendingInvocation> PendingInvocations { get; }

    Task<IReadOnlyList<string>> EnqueueAsync(params
        InvocationTrigger[] triggers);
}
