/*
 * Holds a user's id, organization and optional name and avatar fields, stamped with when they were
 * retrieved, and derives display initials from the first and last names.
 */
namespace IxtaTra.Client.Models.User;

public record UserInfo
{
    public required string Id { get; init; }
    public required string OrganizationId { get; init; }
    public required DateTimeOffset RetrievedAt { get; init; }
    public string? FirstName { get; init; }
    public string? LastName { get; init; }
    public string? FullName { get; init; }
    public string? AvatarUrl { get; init; }

    /// <summary>
    /// Uppercases the first character of each non-empty name, so "ada" and "lovelace" give "AL";
    /// one name alone gives one letter, and neither gives an empty string. FullName is not
    /// consulted.
    /// </summary>
    public string Initials
    {
        get
        {
            var hasFirstName = !string.IsNullOrEmpty(FirstName);
            var hasLastName = !string.IsNullOrEmpty(LastName);

            if (hasFirstName && hasLastName)
            {
                return FirstName![0].ToString().ToUpper() + LastName![0].ToString().ToUpper();
            }
            if (!hasFirstName && hasLastName)
            {
                return LastName![0].ToString().ToUpper();
            }
            if(hasFirstName && !hasLastName)
            {
                return FirstName![0].ToString().ToUpper();
            }

            return string.Empty;
        }
    }
}
