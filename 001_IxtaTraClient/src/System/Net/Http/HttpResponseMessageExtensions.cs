/*
 * Turns a non-success HTTP response into an ApiException carrying the status code, path and
 * method. A success status returns without touching the body.
 */
using System.Net.Http;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models;

namespace System.Net.Http;

public static class HttpResponseMessageExtensions
{
    internal static async ValueTask EnsureSuccessStatusCode(this HttpResponseMessage httpResponseMessage, HttpMethod method, string path)
    {
        var statusCode = httpResponseMessage.StatusCode;

        if (httpResponseMessage.IsSuccessStatusCode)
        {
            return;
        }

        // A 408 becomes a Timeout error without reading the body. Any other failure becomes an
        // HttpStatus error whose message is the response body text.
        var exception = statusCode is HttpStatusCode.RequestTimeout
            ? new ApiException(ApiErrorType.Timeout, statusCode, null)
            {
                RequestPath = path,
                HttpMethod = method.ToString()
            }
            : new ApiException(ApiErrorType.HttpStatus, statusCode,
                await httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(false))
            {
                RequestPath = path,
                HttpMethod = method.ToString()
            };

        throw exception;
    }
}
