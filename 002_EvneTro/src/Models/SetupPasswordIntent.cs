/*
 * Immutable value carrying the email, verification code and password flow for setting a password.
 */
using EvneTro.Models.UserProfile;

namespace EvneTro.Models;

public readonly record struct SetupPasswordIntent(string Email, string VerificationCode, PasswordFlow Flow) { }
