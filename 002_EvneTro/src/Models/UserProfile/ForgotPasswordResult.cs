namespace EvneTro.Models.UserProfile;

public enum ForgotPasswordResult
{
    /// <summary>
    /// Success is 0. The comments below give the meaning of each failure, which the UI relies on
    /// when picking a message.
    /// </summary>
    Success,

    // Email is not a valid parent email
    InvalidRole,

    // Inactive user
    InactiveEmail,

    // Email is invalid
    InvalidEmail,

    // Failure to connect to Care Servers
    NetworkError,

    // Unknown Request failure
    FatalError
}
