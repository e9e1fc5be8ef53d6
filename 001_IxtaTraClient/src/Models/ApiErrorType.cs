namespace IxtaTra.Client.Models;

/// <summary>
/// Sorts failures into timeout, network, HTTP status or fatal, so callers can choose whether to
/// retry.
/// </summary>
public enum ApiErrorType
{
    Timeout,
    Network,
    HttpStatus,
    Fatal
}
