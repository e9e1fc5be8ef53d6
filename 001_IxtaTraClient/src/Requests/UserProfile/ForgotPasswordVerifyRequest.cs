/*
 * Carries an email and a password for forgot-password verification.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaTra.Client.Requests.UserProfile;

[ExcludeFromCodeCoverage]
public readonly record struct ForgotPasswordVerifyRequest(string Email, string Password);
