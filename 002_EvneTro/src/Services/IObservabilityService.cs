/*
 * Tags observability data with the current environment and user.
 */
using IxtaTra.Client.Models.User;
using EvneTro.Core.Models;

namespace EvneTro.Services;

public interface IObservabilityService
{
    void SetEnvironment(CareEnvironment environment);

    void SetUser(CurrentUserInfo user);
}
