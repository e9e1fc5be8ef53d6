/*
 * Account field key for the organization name, stored as a camel-case string.
 */
namespace EvneTro.Constants;

public static class PendoAccountFields
{
    public const string OrganizationName = "organizationName";
}
