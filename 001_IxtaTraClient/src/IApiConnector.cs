/*
 * Contract for the HTTP transport that every client uses. Each verb takes a relative path and an
 * optional cancellation token, with one overload that deserializes a typed response and one that
 * returns none. Verbs that carry a body take a typed request. An event is raised when a request
 * times out.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Responses;

namespace IxtaTra.Client;

public interface IApiConnector
{
    /// <summary>
    /// The token here is nullable, and the clients' plain CancellationToken arguments convert to it
    /// implicitly.
    /// </summary>
    Task<TResponse> GetAsync<TResponse>(string path, CancellationToken? cancellationToken = default);
    Task GetAsync(string path, CancellationToken? cancellationToken = default);
    Task<TResponse> DeleteAsync<TResponse>(string path, CancellationToken? cancellationToken = default);
    Task DeleteAsync(string path, CancellationToken? cancellationToken = default);
    /// <summary>
    /// The only DELETE overload that sends a body; it returns no data.
    /// </summary>
    Task DeleteAsync<TRequest>(string path, TRequest content, CancellationToken? cancellationToken = default);
    Task<TResponse> PostAsync<TRequest,TResponse>(string path, TRequest content, CancellationToken? cancellationToken = default);
    Task PostAsync<TRequest>(string path, TRequest content, CancellationToken? cancellationToken = default);
    Task<TResponse> PutAsync<TRequest,TResponse>(string path, TRequest content, CancellationToken? cancellationToken = default);
    Task PutAsync<TRequest>(string path, TRequest content, CancellationToken? cancellationToken = default);
    Task<TResponse> PatchAsync<TRequest,TResponse>(string path, TRequest content, CancellationToken? cancellationToken = default);
    Task PatchAsync<TRequest>(string path, TRequest content, CancellationToken? cancellationToken = default);
    event EventHandler<ApiTimeoutResponse> ResponseTimedOut;
}
