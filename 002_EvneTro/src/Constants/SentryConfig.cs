/*
 * Error-reporting settings: a DSN, the names for transactions and the API error context, and sets
 * of API status codes and error types to skip.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using IxtaTra.Client.Models;

namespace EvneTro.Constants;

[ExcludeFromCodeCoverage]
public static class SentryConfig
{
    public const string Dsn = "https://examplePublicKey@o0.ingest.sentry.io/0";
    public const string ApiErrorTransactionName = "Care API Client";
    public const string DeferredProcedureTransactionName = "Deferred Procedure";
    public const string MediaElementTransactionName = "MAUI Media Element";
    public const string EncodingServiceTransactionName = "Care Encoding Service";
    public const string SecurityIssueTransactionName = "Security Issue";
    public const string DeviceRegistrationTransactionName = "Push Notification Registration";
    public const string ApiErrorContextName = "API-Error";

    /// <summary>
    /// The elements are nullable so a lookup can take a status code that may be null. Such a lookup
    /// never matches, because the set holds only 503, 504 and 401.
    /// </summary>
    public static ImmutableHashSet<HttpStatusCode?> IgnoredApiStatusCodes { get; } = ImmutableHashSet.Create<HttpStatusCode?>(HttpStatusCode.ServiceUnavailable, HttpStatusCode.GatewayTimeout, HttpStatusCode.Unauthorized);
    /// <summary>
    /// Holds a single value, NoInternetConnection. A null error type is never in the set.
    /// </summary>
    public static ImmutableHashSet<ApiErrorType?> IgnoredApiErrorType { get; } = ImmutableHashSet.Create<ApiErrorType?>(ApiErrorType.NoInternetConnection);
}
