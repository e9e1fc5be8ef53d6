/*
 * Queued device registration, with the same fields as its request.
 */
using IxtaTra.Client.Requests;

namespace EvneTro.Services;

[DeferredInvocationType("RegisterUserDevice")]
public record RegisterUserDeviceInvocation : RegisterUserDeviceRequest;
