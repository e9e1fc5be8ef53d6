namespace IxtaTra.Client.Requests.UserProfile;

/// <summary>
/// The struct itself cannot be null, but either password string can be.
/// </summary>
public readonly record struct ChangePasswordRequest(string CurrentPassword, string NewPassword);
