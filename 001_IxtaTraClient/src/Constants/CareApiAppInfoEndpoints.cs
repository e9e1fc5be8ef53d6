/*
 * Relative path constant for the app-info request.
 */
namespace IxtaTra.Client.Constants;

public static class CareApiAppInfoEndpoints
{
    public const string GetAppInfo = "/app-info/care-companion";
}
