/*
 * Names the four flows in which a password is set or changed.
 */
namespace EvneTro.Models.UserProfile;

public enum PasswordFlow
{
    FirstTimeSetup,

    ForgotPassword,

    ChangePasswordWhenLoggedIn,

    Onboarding
}
