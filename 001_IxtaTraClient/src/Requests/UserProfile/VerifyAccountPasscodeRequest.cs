namespace IxtaTra.Client.Requests.UserProfile;

/// <summary>
/// Equality compares Email and Passcode by ordinal string value.
/// </summary>
public readonly record struct VerifyAccountPasscodeRequest(string Email, string Passcode);
