/*
 * Associates analytics data with the current user's information.
 */
using IxtaTra.Client.Models.User;

namespace EvneTro.Services
{
    public interface IAnalyticsService
    {
        void SetUser(CurrentUserInfo userInfo);
    }
}
