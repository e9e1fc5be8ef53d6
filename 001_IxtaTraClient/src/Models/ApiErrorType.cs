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
    Fatal,

    // Names the app reads for a lost connection; declared after Network so Network stays its name.
    RequestFailed = Network,
    UnreachableServer = Network,
    NoInternet = Network,
    NoInternetConnection = Network
}
