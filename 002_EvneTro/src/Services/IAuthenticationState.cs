/*
 * Gives a read-only view of the current user and associated providers, with property-change
 * notification and an async provider reload.
 */
using System.ComponentModel;
using IxtaTra.Client.Models.User;

namespace EvneTro.Services
{
    public interface IAuthenticationState : INotifyPropertyChanged
    {
        CurrentUserInfo CurrentUser { get; }

        IReadOnlyList<UserInfo> AssociatedProviders { get; }

        Task ReloadAssociatedProvidersAsync();
    }
}
