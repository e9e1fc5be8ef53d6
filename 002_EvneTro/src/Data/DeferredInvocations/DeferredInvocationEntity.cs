/*
 * Describes a stored deferred invocation: a serialized call with its type name, a user-facing
 * description, its schedule, whether it needs internet, a retry count, and the ids of invocations
 * it depends on. Data annotations set the key and the string column length limits.
 */
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace EvneTro.Data.DeferredInvocations;

public class DeferredInvocationEntity
{
    /// <summary>
    /// Id is the primary key and is required, so whoever creates the entity must set it.
    /// </summary>
    [Key]
    public required Guid Id { get; set; }

    [MaxLength(255)]
    public required string InvocationId { get; set; }

    [MaxLength(100)]
    public required string InvocationTypeName { get; set; }

    /// <summary>
    /// Human-readable description of this deferral for user experience.
    /// </summary>
    public required string UserDescription { get; set; }

    public required string InvocationJson { get; set; }

    public required DateTimeOffset ScheduledAt { get; set; }

    public required DateTimeOffset CreatedAt { get; set; }

    public required bool RequiresInternet { get; set; }

    /// <summary>
    /// Number of times this invocation has been retried.
    /// </summary>
    public int RetryCount { get; set; }

    /// <summary>
    /// Each dependency holds only another invocation's id string, capped at 200 characters. The
    /// list starts empty, so a new entity has no dependencies until some are added.
    /// </summary>
    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Global",
        Justification = "Seems to be a false positive because of dot NET 8 setting collection per prop.")]
    public List<DeferredInvocationDependency> Dependencies { get; set; } = [];
}

[SuppressMessage("ReSharper", "MemberCanBeInternal",
    Justification = "Internal seems to break EF Core from accessing this class")]
public class DeferredInvocationDependency
{
    [MaxLength(200)]
    public required string InvocationId { get; set; }
}
