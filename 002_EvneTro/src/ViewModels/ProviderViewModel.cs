/*
 * Observable holder for one provider's id, display name and selection state, listed by the share
 * popup.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MongoDB.Bson;

namespace EvneTro.ViewModels;

public partial class ProviderViewModel : ObservableObject
{
    [ObservableProperty] private ObjectId _id = ObjectId.Empty;

    [ObservableProperty]
    private string _fullName = string.Empty;

    [ObservableProperty] private bool _isSelected;
}
