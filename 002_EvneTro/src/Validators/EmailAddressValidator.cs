/*
 * Checks an email string with quick text rules, then requires MailAddress to parse it unchanged.
 */
using System.Net.Mail;

namespace EvneTro.Validators;

public static class EmailAddressValidator
{
    public static bool IsValid(string email)
    {
        var trimmedEmail = email.Trim();
    
        if (string.IsNullOrWhiteSpace(trimmedEmail) || trimmedEmail.EndsWith('.') || !trimmedEmail.Contains('@'))
            return false;

        try
        {
            var address = new MailAddress(email);
            return address.Address == trimmedEmail;
        }
        catch
        {
            return false;
        }
    }
}
