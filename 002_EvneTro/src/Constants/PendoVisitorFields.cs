/*
 * Camel-case key names for the visitor fields: first name, last name, username and email.
 */
namespace EvneTro.Constants;

public static class PendoVisitorFields
{
    public const string FirstName = "firstName";
    public const string LastName = "lastName";
    public const string Username = "username";
    public const string Email = "email";
}
