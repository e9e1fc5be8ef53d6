// Stands in for DevExpress.Maui.Core's DXSeparator: a divider line of one color.
namespace DevExpress.Maui.Core;

public class DXSeparator : View
{
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(DXSeparator));

    public Color? Color { get => (Color?)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
}
