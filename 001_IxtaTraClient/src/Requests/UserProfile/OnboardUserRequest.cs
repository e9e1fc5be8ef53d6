/*
 * Carries an email and its verification code for onboarding a user.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaTra.Client.Requests.UserProfile;

[ExcludeFromCodeCoverage]
public readonly record struct OnboardUserRequest(string Email, string VerificationCode);
