/*
 * Adds a request header only when its value is not null, empty or whitespace.
 */
using System.Net.Http;
namespace System.Net.Http;

internal static class HttpExtensions
{
    internal static void AddHeaderIfNotEmpty(this HttpRequestMessage message, string name, string value)
    {
        if (!string.IsNullOrWhiteSpace(value))
        {
            message.Headers.Add(name, value);
        }
    }
}
