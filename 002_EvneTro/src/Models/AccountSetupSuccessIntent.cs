/*
 * Immutable value carrying the email of an account whose setup has completed.
 */
namespace EvneTro.Models;

public readonly record struct AccountSetupSuccessIntent(string Email);
