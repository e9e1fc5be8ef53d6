namespace EvneTro.Models;

public enum LoginResult
{
    /// <summary>
    /// Success is 0, so a default LoginResult reads as success. Keep it first and add new members
    /// at the end.
    /// </summary>
    Success,

    // Username and password are not valid or email is not verified
    WrongCredentials,

    // Username is valid but is not a parent email and hence is not authorized to login to mobile app
    NotParentEmail,

    // Username is invalid
    InvalidUser,

    // User Account was locked due to failed password attempts
    AccountLocked,

    // Failure to connect to Care Servers
    NetworkError,

    // Unknown Request failure
    FatalError
}
