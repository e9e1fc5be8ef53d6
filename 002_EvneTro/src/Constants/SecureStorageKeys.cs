/*
 * Key names for secure storage of the auth token, refresh token and user. nameof makes each key
 * equal to its member name.
 */
using System.Diagnostics.CodeAnalysis;

namespace EvneTro.Constants;

[ExcludeFromCodeCoverage]
public static class SecureStorageKeys
{
    public const string AuthToken = nameof(AuthToken);
    public const string RefreshToken = nameof(RefreshToken);
    public const string User = nameof(User);
}
