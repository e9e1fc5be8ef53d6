namespace IxtaTra.Client.Responses;

/// <summary>
/// Represents an API timeout response containing details about the HTTP method used,
/// the endpoint path, and whether the request is being retried.
/// </summary>
public sealed class ApiTimeoutResponse
{
    /// <summary>
    /// Gets or sets the HTTP method used in the API request that resulted in a timeout.
    /// </summary>
    /// <remarks>
    /// This property represents the HTTP method—such as GET, POST, PUT, DELETE—that
    /// was used in the API call. It is critical for diagnosing the nature of the
    /// request that failed due to the timeout.
    /// </remarks>
    public required HttpMethod Method { get; set; }

    /// <summary>
    /// Gets or sets the endpoint path of the API that the request was made to.
    /// </summary>
    /// <remarks>
    /// This property represents the URL path or identifier of the API request that timed out,
    /// which helps in tracking the specific endpoint causing the timeout.
    /// </remarks>
    public required string Path { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the request is currently being retried.
    /// </summary>
    /// <remarks>
    /// This property allows tracking of retries in case of a timeout response from an API.
    /// </remarks>
    public bool IsRetrying { get; set; }
}
