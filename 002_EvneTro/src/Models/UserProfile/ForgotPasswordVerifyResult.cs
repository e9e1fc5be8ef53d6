/*
 * Outcomes of ForgotPasswordVerifyAsync, separating email, code, password and network failures.
 */
namespace EvneTro.Models.UserProfile;

public enum ForgotPasswordVerifyResult
{
    Success,

    InvalidEmail,

    InvalidCode,

    ExpiredCode,

    InvalidPassword,

    NetworkError,

    FatalError,
}
