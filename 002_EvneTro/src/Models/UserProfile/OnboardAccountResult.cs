/*
 * Outcomes of OnboardAccountAsync, covering email checks, passcode checks and failures.
 */
namespace EvneTro.Models.UserProfile;

public enum OnboardAccountResult
{
    Success,

    EmailNotValid,

    EmailNotUnique,

    InvalidPasscode,

    ExpiredPasscode,

    NetworkError,

    FatalError,
}
