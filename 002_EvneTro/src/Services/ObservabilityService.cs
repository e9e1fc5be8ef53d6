using IxtaTra.Client.Models.User;
using EvneTro.Core.Models;

namespace EvneTro.Services;

/// <summary>
/// Tags the global Sentry scope, so every later event carries the environment and the user.
/// </summary>
public sealed class ObservabilityService(IHub sentryHub) : IObservabilityService
{
    public void SetEnvironment(CareEnvironment environment)
    {
        sentryHub.ConfigureScope(scope => scope.Environment = environment.ToString().ToLowerInvariant());
    }

    public void SetUser(CurrentUserInfo? user)
    {
        sentryHub.ConfigureScope(scope => scope.User = user is null
            ? new SentryUser()
            : new SentryUser { Id = user.Id, Username = user.Username, Email = user.Email });
    }
}
