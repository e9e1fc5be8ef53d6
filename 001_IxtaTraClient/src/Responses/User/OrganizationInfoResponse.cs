/*
 * Carries an organization's required id and name, both as plain strings.
 */
namespace IxtaTra.Client.Responses.User;

public class OrganizationInfoResponse
{
    public required string Id { get; set; }
    public required string Name { get; set; }
}
