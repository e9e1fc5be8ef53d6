namespace IxtaTra.Client.Requests;

/// <summary>
/// Username accepts either the user name or the email address.
/// </summary>
public readonly record struct LoginRequest(string Username, string Password);
