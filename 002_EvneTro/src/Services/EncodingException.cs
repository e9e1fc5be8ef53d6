/*
 * Exception type whose only data is the message passed to it.
 */
namespace EvneTro.Services;

public class EncodingException(string message) : Exception(message);
