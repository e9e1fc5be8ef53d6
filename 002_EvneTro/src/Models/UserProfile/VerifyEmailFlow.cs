/*
 * Names the two flows in which an email address is verified.
 */
namespace EvneTro.Models.UserProfile;

public enum VerifyEmailFlow
{
    FirstTimeUser,

    Onboarding
}
