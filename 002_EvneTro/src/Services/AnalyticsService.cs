using IxtaTra.Client.Models.User;
using EvneTro.Constants;
using PendoMAUIPlugin;

namespace EvneTro.Services;

/// <summary>
/// A Pendo session lasts while a user is signed in; null ends it.
/// </summary>
public sealed class AnalyticsService : IAnalyticsService
{
    private readonly IPendoService _pendoService;

    public AnalyticsService(IPendoService pendoService)
    {
        _pendoService = pendoService;
        // Runs once per instance, before any SetUser call.
        _pendoService.Setup(PendoConfig.AppKey, PendoConfig.Options);
    }

    public void SetUser(CurrentUserInfo? userInfo)
    {
        if (userInfo is null)
        {
            _pendoService.EndSession();
            return;
        }

        // Missing fields are sent as empty strings, so no dictionary value is ever null.
        _pendoService.StartSession(userInfo.Id, userInfo.OrganizationId,
            new Dictionary<string, object>
            {
                [PendoVisitorFields.FirstName] = userInfo.FirstName ?? string.Empty,
                [PendoVisitorFields.LastName] = userInfo.LastName ?? string.Empty,
                [PendoVisitorFields.Username] = userInfo.Username ?? string.Empty,
                [PendoVisitorFields.Email] = userInfo.Email ?? string.Empty
            },
            new Dictionary<string, object>
            {
                [PendoAccountFields.OrganizationName] = userInfo.OrganizationName ?? string.Empty
            });
    }
}
