/*
 * Carries a user's new profile fields, of which only Email may be null.
 */
namespace IxtaTra.Client.Requests.UserProfile;

public readonly record struct UpdateUserInfoRequest(string FirstName, string LastName, string? Email, string Avatar, string PhoneNumber, string Pronoun);
