// Stands in for DevExpress.Maui.Editors' CheckEdit: a labelled check box.
namespace DevExpress.Maui.Editors;

/// <summary>
/// No tap toggles IsChecked here, unlike the DevExpress check box; only code or its two-way binding
/// changes it.
/// </summary>
public class CheckEdit : View
{
    public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(CheckEdit));
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckEdit), false, BindingMode.TwoWay);
    public static readonly BindableProperty CheckBoxColorProperty = BindableProperty.Create(nameof(CheckBoxColor), typeof(Color), typeof(CheckEdit));
    public static readonly BindableProperty CheckedCheckBoxColorProperty = BindableProperty.Create(nameof(CheckedCheckBoxColor), typeof(Color), typeof(CheckEdit));

    public string? Label { get => (string?)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
    public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    public Color? CheckBoxColor { get => (Color?)GetValue(CheckBoxColorProperty); set => SetValue(CheckBoxColorProperty, value); }
    public Color? CheckedCheckBoxColor { get => (Color?)GetValue(CheckedCheckBoxColorProperty); set => SetValue(CheckedCheckBoxColorProperty, value); }
}
