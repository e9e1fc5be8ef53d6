/*
 * Declares value-equal records for an abandoned invocation's failure details and a pending
 * invocation's id and description.
 */
namespace EvneTro.Services;

/// <summary>
/// The attribute tags this record with the string "AbandonedInvocation".
/// </summary>
[DeferredInvocationType("AbandonedInvocation")]
public sealed record AbandonedInvocation(
        string InvocationName,
        object AbandonInfo,
        string ExceptionMessage,
        string StackTrace);

public record PendingInvocation(
        string InvocationId,
        string UserDescription);
