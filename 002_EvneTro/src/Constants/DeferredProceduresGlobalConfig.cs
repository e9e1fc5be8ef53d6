/*
 * Retry settings for deferred procedures: a cap of 50 retries and a backoff length of 5 seconds.
 */
using System.Diagnostics.CodeAnalysis;

namespace EvneTro.Constants;

[ExcludeFromCodeCoverage]
public static class DeferredProceduresGlobalConfig
{
    public const int MaxRetries = 50;
    public const int RetryBackoffSeconds = 5;
}
