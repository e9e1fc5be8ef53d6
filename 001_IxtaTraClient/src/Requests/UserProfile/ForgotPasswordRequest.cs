namespace IxtaTra.Client.Requests.UserProfile;

/// <summary>
/// default(ForgotPasswordRequest) holds a null Email, so check before sending.
/// </summary>
public readonly record struct ForgotPasswordRequest(string Email);
