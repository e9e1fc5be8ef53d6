/*
 * Outcomes of UpdateUserInfoAsync; InvalidRequest equals InvalidPhoneNumber (4), and UserNotFound
 * equals UsedPhoneNumber (3).
 */
namespace EvneTro.Models.UserProfile;

public enum UpdateUserInfoResult
{
    Success,

    FatalError,

    UsedEmail,

    UsedPhoneNumber,

    InvalidPhoneNumber,

    InvalidRequest = InvalidPhoneNumber,

    UserNotFound = UsedPhoneNumber
}
