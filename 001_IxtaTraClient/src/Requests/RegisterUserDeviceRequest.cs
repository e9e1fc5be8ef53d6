using IxtaTra.Client.Models.Notifications;

namespace IxtaTra.Client.Requests;

/// <summary>
/// Not sealed, so a queued invocation can derive from it and be sent as the request itself.
/// </summary>
public record RegisterUserDeviceRequest
{
    public string? DeviceToken { get; init; }
    public DevicePlatform Platform { get; init; }
}
