/*
 * Routes for listing all content areas or a single area by id.
 */
namespace IxtaTra.Client.Constants;

public static class CareApiContentAreaEndpoints
{
    public const string GetContentAreasLessons = "/content-areas";

    public static string GetContentAreaLessons(string areaId) => $"/content-areas/{areaId}";
}
