/*
 * An exception for a failed API call. Two constructors record the HTTP method and path, and the
 * third records the status code and raw server message. ErrorName extracts an errorName field from
 * that message when the message is JSON.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using IxtaTra.Client.Models;

namespace IxtaTra.Client.Exceptions;

public class ApiException : Exception
{
    public ApiErrorType ErrorType { get; }
    public HttpStatusCode? StatusCode { get; }
    public string ServerMessage { get; }
    public string? HttpMethod { get; set; }
    public string? RequestPath { get; set; }

    /// <summary>
    /// A null message gives an empty string, and a message that is not JSON returns its raw text.
    /// JSON lacking errorName yields null.
    /// </summary>
    public string ErrorName
    {
        get
        {
            try
            {
                return ServerMessage == null
                    ? string.Empty
                    : JsonSerializer.Deserialize<CareExceptionResponse>(ServerMessage).ErrorName;
            }
            catch
            {
                return ServerMessage;
            }
        }
    }

    public ApiException(ApiErrorType errorType, HttpMethod method, string path)
        : base()
    {
        ErrorType = errorType;
        HttpMethod = method.ToString();
        RequestPath = path;
    }

    public ApiException(ApiErrorType errorType, HttpMethod method, string path, string message)
        : base(message)
    {
        ErrorType = errorType;
        HttpMethod = method.ToString();
        RequestPath = path;
    }

    public ApiException(ApiErrorType errorType, HttpStatusCode? statusCode, string serverMessage)
        : base()
    {
        ErrorType = errorType;
        StatusCode = statusCode;
        ServerMessage = serverMessage;
    }
}

/// <summary>
/// Shape used only to read errorName from a server message.
/// </summary>
internal readonly record struct CareExceptionResponse(
    [property: JsonPropertyName("errorName")]
    string ErrorName
);
