// Stands in for DevExpress.Maui.Controls' BottomSheet: content that slides up from the bottom, hidden, half or fully expanded.
namespace DevExpress.Maui.Controls;

public enum BottomSheetState
{
    Hidden,
    HalfExpanded,
    FullExpanded,
}

/// <summary>
/// Nothing slides or shows here; only State changes, through its setter or SendDismiss, and the
/// ratio, corners, grabber and modal flag are only stored.
/// </summary>
public class BottomSheet : ContentView
{
    public static readonly BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(BottomSheetState), typeof(BottomSheet), BottomSheetState.Hidden, BindingMode.TwoWay);
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(BottomSheet), default(CornerRadius));
    public static readonly BindableProperty HalfExpandedRatioProperty = BindableProperty.Create(nameof(HalfExpandedRatio), typeof(double), typeof(BottomSheet), 0.5);
    public static readonly BindableProperty AllowDismissProperty = BindableProperty.Create(nameof(AllowDismiss), typeof(bool), typeof(BottomSheet), true);
    public static readonly BindableProperty ShowGrabberProperty = BindableProperty.Create(nameof(ShowGrabber), typeof(bool), typeof(BottomSheet), false);
    public static readonly BindableProperty IsModalProperty = BindableProperty.Create(nameof(IsModal), typeof(bool), typeof(BottomSheet), false);

    public BottomSheetState State { get => (BottomSheetState)GetValue(StateProperty); set => SetValue(StateProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public double HalfExpandedRatio { get => (double)GetValue(HalfExpandedRatioProperty); set => SetValue(HalfExpandedRatioProperty, value); }
    public bool AllowDismiss { get => (bool)GetValue(AllowDismissProperty); set => SetValue(AllowDismissProperty, value); }
    public bool ShowGrabber { get => (bool)GetValue(ShowGrabberProperty); set => SetValue(ShowGrabberProperty, value); }
    public bool IsModal { get => (bool)GetValue(IsModalProperty); set => SetValue(IsModalProperty, value); }

    /// <summary>
    /// The user swipes the sheet away: it hides, unless dismissing is not allowed.
    /// </summary>
    public void SendDismiss()
    {
        if (AllowDismiss)
            State = BottomSheetState.Hidden;
    }
}
