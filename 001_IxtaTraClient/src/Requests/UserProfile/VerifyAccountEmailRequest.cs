namespace IxtaTra.Client.Requests.UserProfile;

/// <summary>
/// Same single-email shape as ForgotPasswordRequest, but a distinct type, so the two never compare
/// equal.
/// </summary>
public readonly record struct VerifyAccountEmailRequest(string Email);
