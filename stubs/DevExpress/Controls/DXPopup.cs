// Stands in for DevExpress.Maui.Controls' DXPopup: content shown over the page while IsOpen; Opened lists the ones on screen.
namespace DevExpress.Maui.Controls;

public enum PopupHorizontalAlignment
{
    Default,
    Left,
    Center,
    Right,
    Stretch,
}

public class DXPopup : ContentView
{
    /// <summary>
    /// Setting IsOpen shows nothing here; the stub only keeps this list, in the order the popups
    /// opened, and Opened hands out a copy of it.
    /// </summary>
    private static readonly List<DXPopup> s_opened = [];

    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(DXPopup), false, BindingMode.TwoWay,
        propertyChanged: (popup, _, isOpen) =>
        {
            lock (s_opened)
            {
                s_opened.Remove((DXPopup)popup);
                if ((bool)isOpen)
                {
                    s_opened.Add((DXPopup)popup);
                }
            }
        });
    public static readonly BindableProperty AllowScrimProperty = BindableProperty.Create(nameof(AllowScrim), typeof(bool), typeof(DXPopup), false);
    public static readonly BindableProperty ScrimColorProperty = BindableProperty.Create(nameof(ScrimColor), typeof(Color), typeof(DXPopup));
    public static readonly BindableProperty CloseOnScrimTapProperty = BindableProperty.Create(nameof(CloseOnScrimTap), typeof(bool), typeof(DXPopup), true);
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(DXPopup), default(CornerRadius));
    public static readonly BindableProperty AllowShadowProperty = BindableProperty.Create(nameof(AllowShadow), typeof(bool), typeof(DXPopup), false);
    public static readonly BindableProperty ShadowColorProperty = BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(DXPopup));
    public static readonly BindableProperty ShadowVerticalOffsetProperty = BindableProperty.Create(nameof(ShadowVerticalOffset), typeof(double), typeof(DXPopup), 0.0);
    public static readonly BindableProperty ShadowRadiusProperty = BindableProperty.Create(nameof(ShadowRadius), typeof(double), typeof(DXPopup), 0.0);
    public static readonly BindableProperty HorizontalAlignmentProperty = BindableProperty.Create(nameof(HorizontalAlignment), typeof(PopupHorizontalAlignment), typeof(DXPopup), PopupHorizontalAlignment.Default);
    public static readonly BindableProperty PlacementTargetProperty = BindableProperty.Create(nameof(PlacementTarget), typeof(View), typeof(DXPopup));

    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public bool AllowScrim { get => (bool)GetValue(AllowScrimProperty); set => SetValue(AllowScrimProperty, value); }
    public Color? ScrimColor { get => (Color?)GetValue(ScrimColorProperty); set => SetValue(ScrimColorProperty, value); }
    public bool CloseOnScrimTap { get => (bool)GetValue(CloseOnScrimTapProperty); set => SetValue(CloseOnScrimTapProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public bool AllowShadow { get => (bool)GetValue(AllowShadowProperty); set => SetValue(AllowShadowProperty, value); }
    public Color? ShadowColor { get => (Color?)GetValue(ShadowColorProperty); set => SetValue(ShadowColorProperty, value); }
    public double ShadowVerticalOffset { get => (double)GetValue(ShadowVerticalOffsetProperty); set => SetValue(ShadowVerticalOffsetProperty, value); }
    public double ShadowRadius { get => (double)GetValue(ShadowRadiusProperty); set => SetValue(ShadowRadiusProperty, value); }
    public PopupHorizontalAlignment HorizontalAlignment { get => (PopupHorizontalAlignment)GetValue(HorizontalAlignmentProperty); set => SetValue(HorizontalAlignmentProperty, value); }
    public View? PlacementTarget { get => (View?)GetValue(PlacementTargetProperty); set => SetValue(PlacementTargetProperty, value); }

    public static IReadOnlyList<DXPopup> Opened
    {
        get
        {
            lock (s_opened)
                return s_opened.ToList();
        }
    }
}
