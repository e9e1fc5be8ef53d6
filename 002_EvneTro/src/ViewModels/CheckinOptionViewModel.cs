namespace EvneTro.ViewModels;

/// <summary>
/// One answer of a check-in prompt; CheckinItemViewModel watches IsSelected.
/// </summary>
public sealed partial class CheckinOptionViewModel : ObservableObject
{
    [ObservableProperty] private string _text = string.Empty;

    [ObservableProperty] private bool _isSelected;
}
