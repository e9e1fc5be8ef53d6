namespace IxtaTra.Client.Requests.UserProfile;

/// <summary>
/// VerificationCode is the passcode the account email received.
/// </summary>
public readonly record struct ActivateAccountRequest(string Email, string VerificationCode, string Password);
