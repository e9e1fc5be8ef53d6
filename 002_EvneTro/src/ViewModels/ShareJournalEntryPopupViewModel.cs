/*
 * Backs a popup that lets the user choose which associated providers to share a journal entry
 * with. Initialize fills the list from the authentication state. It auto-selects a lone provider,
 * and otherwise subscribes to each provider's changes so CanExecuteShare is re-raised. Confirm
 * closes the popup with the chosen ids and Cancel closes it with null. Dispose removes the
 * subscriptions.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Popups;
using EvneTro.Services;
using DevExpress.Maui.Core.Internal;
using MongoDB.Bson;

namespace EvneTro.ViewModels;

public sealed partial class ShareJournalEntryPopupViewModel : ObservableObject, IDisposable
{
    private readonly IPopupRef _popupRef;
    private readonly IAuthenticationState _authState;

    /// <summary>
    /// True if the associated providers count is higher than 1, false otherwise.
    /// </summary>
    public bool DisplayMultipleProviders => Providers.Count > 1;

    /// <summary>
    /// With zero or one provider these return the single-provider label and name, where zero gives
    /// an empty name. With two or more they return empty strings.
    /// </summary>
    public string SingleProviderText => !DisplayMultipleProviders ? I18n.Texts.ShareWithProvidersSingle : string.Empty;
    public string SingleProviderName => !DisplayMultipleProviders ? Providers.FirstOrDefault()?.FullName ?? string.Empty : string.Empty;
    /// <summary>
    /// A lone provider can always share. The value is raised by Initialize and by provider
    /// changes, which are observed only when there are several providers.
    /// </summary>
    public bool CanExecuteShare => Providers.Any(p => p.IsSelected) || Providers.Count == 1;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayMultipleProviders))]
    [NotifyPropertyChangedFor(nameof(SingleProviderText))]
    [NotifyPropertyChangedFor(nameof(SingleProviderName))]
    private ObservableCollection<ProviderViewModel> _providers = new ObservableCollection<ProviderViewModel>();

    [ObservableProperty]
    private string _journalId = string.Empty;

    public ShareJournalEntryPopupViewModel(IPopupRef popupRef, IAuthenticationState authState)
    {
        _popupRef = popupRef;
        _authState = authState;
    }

    public void Initialize()
    {
        var associatedProviders = _authState.AssociatedProviders;
        Providers.Clear();
        foreach (var provider in associatedProviders)
        {
            Providers.Add(new ProviderViewModel()
            {
                Id = ObjectId.Parse(provider.Id),
                FullName = provider.FullName ?? string.Empty,
                IsSelected = false
            });
        }

        if (Providers.Count == 1)
        {
            Providers.First().IsSelected = true;
        }
        else
        {
            Providers.ForEach(pvm => pvm.PropertyChanged += Provider_OnPropertyChanged);
        }

        // Providers is changed in place rather than replaced, so the generated setter's
        // notifications never fire; these raise them by hand.
        OnPropertyChanged(nameof(Providers));
        OnPropertyChanged(nameof(DisplayMultipleProviders));
        OnPropertyChanged(nameof(SingleProviderText));
        OnPropertyChanged(nameof(SingleProviderName));
        OnPropertyChanged(nameof(CanExecuteShare));
    }

    [RelayCommand]
    public void Confirm()
    {
        // A lone provider is shared whatever its IsSelected value. With zero providers this yields
        // an empty array, and with several only the selected ids.
        var associatedProviders = Providers.Count == 1
            ? [Providers[0].Id]
            : Providers.Where(p => p.IsSelected).Select(p => p.Id).ToArray();

        _popupRef.Close(associatedProviders);
    }

    [RelayCommand]
    public void Cancel() => _popupRef.Close(null);

    private void Provider_OnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        OnPropertyChanged(nameof(CanExecuteShare));
    }

    public void Dispose()
    {
        // Handlers exist only in multi-provider mode; removing one that was never attached has no
        // effect.
        Providers.ForEach(pvm => pvm.PropertyChanged -= Provider_OnPropertyChanged);
    }
}
