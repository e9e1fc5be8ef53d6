namespace IxtaTra.Client.Responses;

/// <summary>
/// Only a new access token comes back; the refresh token stays as it was.
/// </summary>
public sealed class RefreshTokenResponse
{
    public required string AccessToken { get; init; }
}
