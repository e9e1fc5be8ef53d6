/*
 * Collects procedure sets into a map from invocation type name to a typed dispatch delegate, and
 * registers each set in the service collection. AddProcedures has to run before the container is
 * built. The builder is then registered as a singleton, and its Procedures map is filled by that
 * point.
 */
using System.Reflection;
using EvneTro.Data.DeferredInvocations;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace EvneTro.Services;

internal sealed class DeferredProceduresOptionsBuilder(IServiceCollection services) : IDeferredProceduresOptionsBuilder
{
    /// <summary>
    /// The queue's non-public generic InvokeAsync, which is closed once per invocation type below.
    /// </summary>
    private static readonly MethodInfo _invokeMethod =
        typeof(DeferredProcedures).GetMethod(nameof(DeferredProcedures.InvokeAsync), BindingFlags.Instance | BindingFlags.NonPublic)!;

    public Dictionary<string, DeferredProcedureRegistration> Procedures { get; } = [];

    /// <summary>
    /// Each IDeferredProcedure&lt;T&gt; that TRecipient implements is served by one shared
    /// TRecipient, and T is looked up by its DeferredInvocationType name.
    /// </summary>
    public IDeferredProceduresOptionsBuilder AddProcedures<TRecipient>()
    {
        var recipientType = typeof(TRecipient);
        // TryAdd keeps the first registration, so adding the same set twice still shares one
        // instance.
        services.TryAddSingleton(recipientType);

        var invocationTypes = recipientType.GetInterfaces()
            .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDeferredProcedure<>))
            .Select(i => i.GetGenericArguments()[0]);
        foreach (var invocationType in invocationTypes)
        {
            // Any handled type without the attribute stops registration with an exception.
            var attribute = invocationType.GetCustomAttribute<DeferredInvocationTypeAttribute>()
                ?? throw new InvalidOperationException($"{invocationType.Name} has no {nameof(DeferredInvocationTypeAttribute)}.");

            services.AddSingleton(typeof(IDeferredProcedure<>).MakeGenericType(invocationType),
                sp => sp.GetRequiredService(recipientType));
            // Keyed by the attribute name, so MarkNotificationInvocation maps "MarkNotification"
            // to InvokeAsync<MarkNotificationInvocation>. A repeated name overwrites the earlier
            // entry.
            Procedures[attribute.Name] = new DeferredProcedureRegistration(
                _invokeMethod.MakeGenericMethod(invocationType)
                    .CreateDelegate<Func<DeferredProcedures, DeferredInvocationEntity, CancellationToken, Task<IDeferredInvocationResult>>>());
        }

        return this;
    }
}
