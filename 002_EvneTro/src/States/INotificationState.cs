/*
 * Holds unread notifications and a paginated history, lets callers mark one read or unread, and
 * resets.
 */
using EvneTro.ViewModels;
using EvneTro.ViewModels.Notifications;
using System.Threading.Tasks;

namespace EvneTro.States
{
    public interface INotificationState
    {
        RemoteObservableCollection<NotificationViewModel> UnreadNotifications { get; }

        RemotePaginatedObservableCollection<NotificationViewModel> NotificationHistory { get; }

        Task MarkNotificationAsync(NotificationViewModel notification, bool read);

        void Reset();
    }
}
