namespace IxtaTra.Client.Responses;

public sealed class LoginResponse
{
    /// <summary>
    /// Both tokens are required, and init keeps them fixed once the response is built.
    /// </summary>
    public required string AccessToken { get; init; }
    public required string RefreshToken { get; init; }
}
