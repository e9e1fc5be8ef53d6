/*
 * Exception type that carries only a message passed to its base.
 */
namespace EvneTro.Services;

public sealed class DeviceRegistrationException(string message) : Exception(message);
