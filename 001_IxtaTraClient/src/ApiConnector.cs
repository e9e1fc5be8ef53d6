using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using IxtaTra.Client.Converters;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Interfaces;
using IxtaTra.Client.Models;
using IxtaTra.Client.Requests;
using IxtaTra.Client.Responses;

namespace IxtaTra.Client;

/// <summary>
/// ApiConnector is a class that can do Http Rest calls to a third party Api
/// </summary>
public abstract class ApiConnector : IApiConnector
{
    /// <summary>
    /// Supplies the local time zone for the offset header, so tests can substitute it.
    /// </summary>
    private readonly System.TimeProvider _timeProvider;
    private readonly ITokensService _tokensService;
    /// <summary>
    /// A 401 from these paths is never retried, since re-login depends on them.
    /// </summary>
    private readonly IReadOnlyList<string> _skipAuthRetryEndpoints = new[] { "/auth/authenticate", "/auth/refresh-token" };
    private readonly JsonSerializerOptions _jsonSerializerOptions;

    /// <summary>
    /// Paths are passed without their leading '/', so they resolve under this client's base address,
    /// which must end in '/' to keep a path prefix such as /api.
    /// </summary>
    protected internal abstract HttpClient Client { get; }

    protected internal abstract string BaseUrl { get; }

    protected internal abstract TimeSpan Timeout { get; }

    /// <summary>
    /// Returns true when a new token was obtained; the original request is then sent once more.
    /// </summary>
    protected internal abstract Task<bool> AttemptReAuthentication();

    /// <summary>
    /// Raised once per timed-out attempt, before the timeout error is rethrown.
    /// </summary>
    public event EventHandler<ApiTimeoutResponse>? ResponseTimedOut;

    protected ApiConnector(System.TimeProvider timeProvider, ITokensService tokensService)
    {
        _timeProvider = timeProvider;
        _tokensService = tokensService;
        // Shared by request bodies, multipart JSON parts and response parsing, so both directions
        // use the same naming and converters.
        _jsonSerializerOptions = new JsonSerializerOptions
                                 {
                                     PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                                     Converters =
                                     {
                                         new ObjectIdJsonConverter(),
                                         new JsonEnumMemberStringEnumConverter(),
                                         new SequenceEquatableImmutableListConverterFactory(),
                                         new UtcDateTimeJsonConverter()
                                     }
                                 };
    }

    /// <summary>
    /// GetAsync sends the get message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <typeparam name="TResponse">The return Type in the 200 OK response object</typeparam>
    /// <returns>returns the response object with type TResponse</returns>
    /// <exception cref="ApiException">will throw an exception if the response from the server was not a status code 200</exception>
    public Task<TResponse> GetAsync<TResponse>(string path, CancellationToken? cancellationToken = null)
    {
        return SendWithoutContentAsync<TResponse>(HttpMethod.Get, path, cancellationToken);
    }

    /// <summary>
    /// GetAsync sends the get message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <returns>returns a task that completes when the request has finished</returns>
    /// <exception cref="ApiException">will throw an exception if the response from the server was not a status code 200</exception>
    public Task GetAsync(string path, CancellationToken? cancellationToken = null)
    {
        return SendWithoutContentAsync(HttpMethod.Get, path, cancellationToken);
    }

    /// <summary>
    /// DeleteAsync sends the delete message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <typeparam name="TResponse">The return Type in the 200 OK response object</typeparam>
    /// <returns>returns the response object with type TResponse</returns>
    /// <exception cref="ApiException">will throw an exception if the response from the server was not a status code 200</exception>
    public Task<TResponse> DeleteAsync<TResponse>(string path, CancellationToken? cancellationToken = null)
    {
        return SendWithoutContentAsync<TResponse>(HttpMethod.Delete, path, cancellationToken);
    }

    /// <summary>
    /// DeleteAsync sends the delete message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <returns>returns a task that completes when the request has finished</returns>
    /// <exception cref="ApiException">will throw an exception if the response from the server was not a status code 200</exception>
    public Task DeleteAsync(string path, CancellationToken? cancellationToken = null)
    {
        return SendWithoutContentAsync(HttpMethod.Delete, path, cancellationToken);
    }

    /// <summary>
    /// DeleteAsync sends the delete message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="content">the object that will be converted to json and send along with the request</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <typeparam name="TRequest">The data type of the content object we want to send</typeparam>
    /// <returns>returns a task that completes when the request has finished</returns>
    public Task DeleteAsync<TRequest>(string path, TRequest? content, CancellationToken? cancellationToken = null)
    {
        return SendWithContentAsync(HttpMethod.Delete, path, content, cancellationToken);
    }

    /// <summary>
    /// PostAsync sends the post message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="content">the object that will be converted to json and send along with the request</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <typeparam name="TRequest">The data type of the content object we want to send</typeparam>
    /// <typeparam name="TResponse">The return Type in the 200 OK response object</typeparam>
    /// <returns>returns the response object with type TResponse</returns>
    /// <exception cref="ApiException">will throw an exception if the response from the server was not a status code 200</exception>
    public Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest? content, CancellationToken? cancellationToken = null)
    {
        return SendWithContentAsync<TRequest, TResponse>(HttpMethod.Post, path, content, cancellationToken);
    }

    /// <summary>
    /// PostAsync sends the post message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="content">the object that will be converted to json and send along with the request</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <typeparam name="TRequest">The data type of the content object we want to send</typeparam>
    /// <returns>returns a task that completes when the request has finished</returns>
    /// <exception cref="ApiException">will throw an exception if the response from the server was not a status code 200</exception>
    public Task PostAsync<TRequest>(string path, TRequest? content, CancellationToken? cancellationToken = null)
    {
        return SendWithContentAsync(HttpMethod.Post, path, content, cancellationToken);
    }

    /// <summary>
    /// PutAsync sends the put message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="content">the object that will be converted to json and send along with the request</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <typeparam name="TRequest">The data type of the content object we want to send</typeparam>
    /// <typeparam name="TResponse">The return Type in the 200 OK response object</typeparam>
    /// <returns>returns the response object with type TResponse</returns>
    /// <exception cref="ApiException">will throw an exception if the response from the server was not a status code 200</exception>
    public Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest content, CancellationToken? cancellationToken = null)
    {
        return SendWithContentAsync<TRequest, TResponse>(HttpMethod.Put, path, content, cancellationToken);
    }

    /// <summary>
    /// PutAsync sends the put message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="content">the object that will be converted to json and send along with the request</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <typeparam name="TRequest">The data type of the content object we want to send</typeparam>
    /// <returns>returns a task that completes when the request has finished</returns>
    /// <exception cref="ApiException">will throw an exception if the response from the server was not a status code 200</exception>
    public Task PutAsync<TRequest>(string path, TRequest? content, CancellationToken? cancellationToken = null)
    {
        return SendWithContentAsync(HttpMethod.Put, path, content, cancellationToken);
    }

    /// <summary>
    /// PatchAsync sends the patch message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="content">the object that will be converted to json and send along with the request</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <typeparam name="TRequest">The data type of the content object we want to send</typeparam>
    /// <typeparam name="TResponse">The return Type in the 200 OK response object</typeparam>
    /// <returns>returns the response object with type TResponse</returns>
    /// <exception cref="ApiException">will throw an exception if the response from the server was not a status code 200</exception>
    public Task<TResponse> PatchAsync<TRequest, TResponse>(string path, TRequest? content, CancellationToken? cancellationToken = null)
    {
        return SendWithContentAsync<TRequest, TResponse>(HttpMethod.Patch, path, content, cancellationToken);
    }

    /// <summary>
    /// PatchAsync sends the patch message to the server on Base Url + path
    /// </summary>
    /// <param name="path">the value of the route that we want to hit</param>
    /// <param name="content">the object that will be converted to json and send along with the request</param>
    /// <param name="cancellationToken">CancellationToken that can cancel the request</param>
    /// <typeparam name="TRequest">The data type of the content object we want to send</typeparam>
    /// <returns>returns a task that completes when the request has finished</returns>
    /// <exception cref="ApiException">will throw an exception if the response from the server was not a status code 200</exception>
    public Task PatchAsync<TRequest>(string path, TRequest? content, CancellationToken? cancellationToken = null)
    {
        return SendWithContentAsync(HttpMethod.Patch, path, content, cancellationToken);
    }

    private async Task<TResponse> SendWithoutContentAsync<TResponse>(HttpMethod method, string path, CancellationToken? cancellationToken)
    {
        // EmptyRequest is passed as content but is only serialized for non-GET methods such as
        // DELETE.
        var httpResponseContent = await ExecuteRequestAsync(method, path, EmptyRequest.Instance, cancellationToken: cancellationToken).ConfigureAwait(false);

        return await DeserializeResponse<TResponse>(method, path, httpResponseContent).ConfigureAwait(false);
    }

    private async Task SendWithoutContentAsync(HttpMethod method, string path, CancellationToken? cancellationToken)
    {
        await ExecuteRequestAsync(method, path, EmptyRequest.Instance, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    private async Task<TResponse> SendWithContentAsync<TRequest, TResponse>(HttpMethod method, string path, TRequest? content, CancellationToken? cancellationToken)
    {
        var httpResponseContent = await ExecuteRequestAsync(method, path, content, cancellationToken: cancellationToken).ConfigureAwait(false);

        return await DeserializeResponse<TResponse>(method, path, httpResponseContent).ConfigureAwait(false);
    }

    private async Task SendWithContentAsync<TRequest>(HttpMethod method, string path, TRequest? content, CancellationToken? cancellationToken)
    {
        using var _ = await ExecuteRequestAsync(method, path, content, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    internal async Task<HttpContent> ExecuteRequestAsync<TRequest>(HttpMethod method, string path, TRequest? content, bool isRetrying = false,
                                                                    CancellationToken? cancellationToken = null)
    {
        using var request = new HttpRequestMessage(method, path.TrimStart('/'));

        DecorateRequest(content, request);

        try
        {
            // The timeout source is always created, so Timeout bounds every attempt; a caller
            // token is linked in so either one can cancel the send.
            using var timeoutTokenSource = new CancellationTokenSource(Timeout);
            using var cancellationTokenSource = cancellationToken.HasValue switch
                                                {
                                                    true => CancellationTokenSource.CreateLinkedTokenSource(timeoutTokenSource.Token, cancellationToken.Value),
                                                    false => new CancellationTokenSource(Timeout)
                                                };

            // ResponseHeadersRead returns once headers arrive, so the returned content is read
            // later by the caller, after this method's request has been disposed.
            var httpResponseMessage = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationTokenSource.Token).ConfigureAwait(false);
            await httpResponseMessage.EnsureSuccessStatusCode(method, path).ConfigureAwait(false);

            return httpResponseMessage.Content;
        }
        catch (ApiException ex) when (ex.StatusCode is System.Net.HttpStatusCode.Unauthorized)
        {
            return await HandleUnauthorizedRequestAsync(method, path, content, isRetrying, ex.ServerMessage, cancellationToken ?? CancellationToken.None)
                .ConfigureAwait(false);
        }
        catch (ApiException ex) when (ex.ErrorType is ApiErrorType.Timeout)
        {
            ResponseTimedOut?.Invoke(this, new ApiTimeoutResponse { Method = method, Path = path, IsRetrying = isRetrying });

            throw;
        }
        catch (OperationCanceledException ex) when (cancellationToken?.IsCancellationRequested is not true)
        {
            ResponseTimedOut?.Invoke(this, new ApiTimeoutResponse { Method = method, Path = path, IsRetrying = isRetrying });

            throw new ApiException(ApiErrorType.Timeout, method, path, ex.Message);
        }
        catch (Exception ex) when (ex is not ApiException)
        {
            throw new ApiException(ex is HttpRequestException ? ApiErrorType.Network : ApiErrorType.Fatal, method, path, $"{ex.Message}. Inner Exception: {ex.InnerException?.Message}");
        }
    }

    /// <summary>
    /// Retries a 401 at most once: the retry passes isRetrying true, so a second 401 throws instead
    /// of looping.
    /// </summary>
    private async ValueTask<HttpContent> HandleUnauthorizedRequestAsync<TRequest>(HttpMethod method, string path, TRequest? content,
                                                                                           bool isRetrying, string? originalServerMessage, CancellationToken cancellationToken)
    {
        // If the endpoint is in the skip retry list, we need to throw the error as we can't fix the unauthorized error
        if (_skipAuthRetryEndpoints.Contains(path))
        {
            throw new ApiException(ApiErrorType.HttpStatus, System.Net.HttpStatusCode.Unauthorized, originalServerMessage)
            {
                RequestPath = path,
                HttpMethod = method.ToString()
            };
        }

        // Re-login is tried only on the first attempt and only when a refresh token exists;
        // otherwise it falls through to the throw.
        var shouldAttemptReauthorization = !isRetrying && _tokensService.GetRefreshToken() != null;
        if (shouldAttemptReauthorization)
        {
            shouldAttemptReauthorization = await AttemptReAuthentication();
        }

        if (shouldAttemptReauthorization)
        {
            return await ExecuteRequestAsync(method, path, content, isRetrying: true, cancellationToken).ConfigureAwait(false);
        }

        // Reached when re-login was skipped or failed; the server's own 401 message is replaced by
        // this text.
        throw new ApiException(ApiErrorType.HttpStatus, System.Net.HttpStatusCode.Unauthorized,
            "Failed to get a new valid auth token");
    }

    /// <summary>
    /// Any read or parse failure, and a JSON null body, is reported as a Fatal ApiException with
    /// the failure's message.
    /// </summary>
    private async Task<TResponse> DeserializeResponse<TResponse>(HttpMethod method, string path, HttpContent httpResponseContent)
    {
        try
        {
            var result = await httpResponseContent.ReadFromJsonAsync<TResponse>(_jsonSerializerOptions).ConfigureAwait(false);
            // A body of literal null deserializes to null, so this turns it into the Fatal error
            // below rather than returning null.
            ArgumentNullException.ThrowIfNull(result, nameof(result));

            return result;
        }
        catch (Exception exception)
        {
            throw new ApiException(ApiErrorType.Fatal, method, path, exception.Message);
        }
    }

    private void DecorateRequest<TRequest>(TRequest? content, HttpRequestMessage request)
    {
        // Headers are cleared first so only the set below is sent on each attempt, including a
        // retry that builds a fresh request.
        request.Headers.Clear();
        request.Headers.Add("Accept", "application/json");
        request.AddHeaderIfNotEmpty("X-Timezone-Offset", GetTimezoneOffsetInMinutes(_timeProvider.LocalTimeZone));
        request.Headers.Add("User-Type", "Parent");
        // The refresh-token endpoint is sent the refresh token; every other path is sent the auth
        // token.
        request.AddHeaderIfNotEmpty("Authorization", request.RequestUri!.OriginalString.Contains("auth/refresh-token")
                                                         ? _tokensService.GetRefreshToken()
                                                         : _tokensService.GetAuthToken());

        // Add Body if not Get method
        if(request.Method != HttpMethod.Get)
        {
            // A FileUploadRequest is sent as multipart form data; any other content, null
            // included, is sent as JSON with the shared options.
            request.Content = content switch
                              {
                                  FileUploadRequest fileUploadRequest => CreateMultipartFormDataContent(fileUploadRequest),
                                  _ => JsonContent.Create(content, MediaTypeHeaderValue.Parse("application/json"), _jsonSerializerOptions)
                              };
        }
    }

    /// <summary>
    /// Adds the optional JSON part first, then one stream part per file, opened here for reading.
    /// </summary>
    private MultipartFormDataContent CreateMultipartFormDataContent(FileUploadRequest fileUploadRequest)
    {
        var multipartFormDataContent =  new MultipartFormDataContent();

        if (fileUploadRequest.Request is not null)
        {
            multipartFormDataContent.Add(JsonContent.Create(fileUploadRequest.Request, MediaTypeHeaderValue.Parse("application/json"),
                                                            _jsonSerializerOptions));
        }

        // One file uses the part name file and several use files, unless a file sets its own
        // MultipartName.
        var propName = fileUploadRequest.Files.Length > 1 ? "files" : "file";
        try
        {
            foreach (var fileUpload in fileUploadRequest.Files)
            {
                // The file is opened now, so a missing path throws while the request is being built,
                // before anything is sent; the files opened before it are closed again.
                multipartFormDataContent.Add(new FileStreamContent(new UploadFileStream(fileUpload.FilePath)), fileUpload.MultipartName ?? propName, fileUpload.FileName);
            }
        }
        catch
        {
            multipartFormDataContent.Dispose();
            throw;
        }

        return multipartFormDataContent;
    }

    /// <summary>
    /// Returns the base offset with its sign flipped, so UTC+2 gives -120 and UTC-5 gives 300;
    /// daylight saving is not applied.
    /// </summary>
    internal static string GetTimezoneOffsetInMinutes(TimeZoneInfo timeZone)
    {
        var minutes = timeZone.BaseUtcOffset.TotalMinutes;
        // N0 formatting uses the current culture, so large values may carry a group separator.
        return minutes != 0 ? (minutes * -1).ToString("N0") : "0";
    }
}
