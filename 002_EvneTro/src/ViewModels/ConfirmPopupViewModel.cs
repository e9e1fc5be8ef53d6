/*
 * View model for a confirmation popup. Its texts are set after construction, and its two commands
 * close the popup through the popup reference.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Popups;

namespace EvneTro.ViewModels;

/// <summary>
/// Closes with true on confirm and with null on cancel.
/// </summary>
public sealed partial class ConfirmPopupViewModel : ObservableObject
{
    private readonly IPopupRef _popupRef;

    [ObservableProperty] private string _title = string.Empty;
    [ObservableProperty] private string _message = string.Empty;
    [ObservableProperty] private string _confirmText = string.Empty;

    public ConfirmPopupViewModel(IPopupRef popupRef)
    {
        _popupRef = popupRef;
    }

    /// <summary>
    /// Call this before showing the popup. The three properties notify, so bound labels update.
    /// </summary>
    public void Initialize(string title, string message, string confirmText)
    {
        Title = title;
        Message = message;
        ConfirmText = confirmText;
    }

    [RelayCommand]
    private void Confirm() => _popupRef.Close(true);

    [RelayCommand]
    private void Cancel() => _popupRef.Close(null);
}
