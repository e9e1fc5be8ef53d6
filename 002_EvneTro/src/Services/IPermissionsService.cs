/*
 * Requests media, camera and push permissions, each resolving to a bool, and opens settings.
 */
using System.Threading.Tasks;

namespace EvneTro.Services;

public interface IPermissionsService
{
    Task<bool> EnsureMediaPermissionsAsync();

    Task<bool> EnsureCameraPermissionsAsync();

    Task<bool> EnsurePushNotificationPermissionsAsync();

    void OpenSettings();
}
