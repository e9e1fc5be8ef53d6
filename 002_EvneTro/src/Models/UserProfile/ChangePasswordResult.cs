/*
 * Outcomes of a password change, returned by IAccountService.ChangePasswordAsync.
 */
namespace EvneTro.Models.UserProfile;

public enum ChangePasswordResult
{   
    Success,

    InvalidOldPassword,

    InvalidPassword,

    FatalError
}
