using EvneTro.Data.DeferredInvocations;
using Microsoft.EntityFrameworkCore;
using QuikGraph;
using QuikGraph.Algorithms;

namespace EvneTro.Services;

/// <summary>
/// Extension methods for DeferredInvocationEntity-related operations.
/// </summary>
public static class DeferredInvocationEntityExtensions
{
    /// <summary>
    /// Groups a collection of deferred invocations into workflows based on their dependencies.
    /// </summary>
    /// <param name="invocations">The collection of deferred invocations to process.</param>
    /// <returns>A collection of workflows, where each workflow is a collection of deferred invocations.</returns>
    /// <remarks>
    /// A workflow is defined as a Weakly Connected Component, where each member of the component is reachable
    /// from every other member of the component by considering dependencies as undirected edges.
    /// Each workflow is returned in a consistent order, topologically sorted according to its dependencies.
    /// </remarks>
    public static IReadOnlyList<IReadOnlyList<DeferredInvocationEntity>> GetWorkflows(
        this IReadOnlyList<DeferredInvocationEntity> invocations)
    {
        // With zero or one invocation there are no edges to follow, so the input is returned as a
        // single workflow, even when it is empty.
        if (invocations.Count <= 1)
        {
            return new[] { invocations };
        }

        // ToDictionary throws on a duplicate InvocationId, so each id must appear only once;
        // collapse revisions with GetActualAndCanceledInvocations first.
        var invocationsById = invocations
            .ToDictionary(x => x.InvocationId);

        var graph = new BidirectionalGraph<DeferredInvocationEntity, Edge<DeferredInvocationEntity>>();

        foreach (var invocation in invocationsById.Values)
        {
            graph.AddVertex(invocation);
        }
        foreach (var invocation in invocationsById.Values)
        {
            foreach (var dependency in invocation.Dependencies)
            {
                // Dependencies outside this batch add no edge, so such an invocation can start a
                // workflow of its own.
                if (invocationsById.TryGetValue(dependency.InvocationId, out var dependencyEntity))
                {
                    // The edge runs from prerequisite to dependent, so the topological sort places
                    // prerequisites first.
                    graph.AddEdge(new Edge<DeferredInvocationEntity>(dependencyEntity, invocation));
                }
            }
        }

        // TopologicalSort throws on a cyclic dependency. The index taken over the whole graph
        // still orders each workflow, because edges never cross components.
        var sortOrder = graph.TopologicalSort()
            .Select((d, i) => (d, i))
            .ToDictionary(x => x.d, x => x.i);

        var componentByInvocation = new Dictionary<DeferredInvocationEntity, int>();
        // Fills the map with a component number per vertex; invocations sharing a number form one
        // workflow.
        graph.WeaklyConnectedComponents(componentByInvocation);

        return componentByInvocation
            .GroupBy(iw => iw.Value, iw => iw.Key)
            .Select(g => g
                .OrderBy(d => sortOrder[d])
                .ToList())
            .ToList();
    }

    /// <summary>
    /// Partitions a collection of deferred invocations into actual and canceled invocations.
    /// </summary>
    /// <param name="invocations">The collection of deferred invocations to partition.</param>
    /// <returns>
    /// A tuple containing:
    /// 1. Actual: Invocations that are not canceled (the most recent version of each invocation).
    /// 2. Canceled: Invocations that have been canceled (updated by more recent versions).
    /// </returns>
    /// <remarks>
    /// This method assumes that the input collection contains all revisions of each invocation.
    /// It uses the CreatedAt timestamp to determine the most recent version of each invocation.
    /// </remarks>
    public static (IReadOnlyList<DeferredInvocationEntity> Actual, IReadOnlyList<DeferredInvocationEntity>) GetActualAndCanceledInvocations(
        this IEnumerable<DeferredInvocationEntity> invocations)
    {
        var mostRecentVersions = new Dictionary<string, DeferredInvocationEntity>();
        var canceledInvocations = new List<DeferredInvocationEntity>();
        
        foreach (var invocation in invocations)
        {
            if (!mostRecentVersions.TryGetValue(invocation.InvocationId, out var existingInvocation))
            {
                mostRecentVersions.Add(invocation.InvocationId, invocation);
                continue;
            }
            // A revision with an equal CreatedAt loses to the one seen first, so ties are settled
            // by input order.
            if (invocation.CreatedAt > existingInvocation.CreatedAt)
            {
                canceledInvocations.Add(existingInvocation);
                mostRecentVersions[invocation.InvocationId] = invocation;
                continue;
            }
            canceledInvocations.Add(invocation);
        }

        // A list keeps each superseded revision once; an id seen once yields no canceled entry.
        return (mostRecentVersions.Values.ToList(), canceledInvocations);
    }
}
