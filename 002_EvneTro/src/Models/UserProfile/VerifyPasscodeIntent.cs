/*
 * Immutable value pairing an email with the password flow that passcode verification belongs to.
 */
namespace EvneTro.Models.UserProfile;

public readonly record struct VerifyPasscodeIntent(string Email, PasswordFlow Flow) { }
