// Stands in for DevExpress.Maui.Editors' editor base: a labelled box that can show an error under it.
namespace DevExpress.Maui.Editors;

public enum BoxMode
{
    Outlined,
    Filled,
}

/// <summary>
/// Setting HasError shows neither ErrorText nor any error look in this stub; the DevExpress editors
/// display the error text under the box.
/// </summary>
public abstract class EditBase : View
{
    public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(nameof(LabelText), typeof(string), typeof(EditBase));
    public static readonly BindableProperty HasErrorProperty = BindableProperty.Create(nameof(HasError), typeof(bool), typeof(EditBase), false);
    public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(EditBase));
    public static readonly BindableProperty BoxModeProperty = BindableProperty.Create(nameof(BoxMode), typeof(BoxMode), typeof(EditBase), BoxMode.Outlined);
    public static readonly BindableProperty StartIconProperty = BindableProperty.Create(nameof(StartIcon), typeof(ImageSource), typeof(EditBase));

    public string? LabelText { get => (string?)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
    public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
    public string? ErrorText { get => (string?)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
    public BoxMode BoxMode { get => (BoxMode)GetValue(BoxModeProperty); set => SetValue(BoxModeProperty, value); }
    public ImageSource? StartIcon { get => (ImageSource?)GetValue(StartIconProperty); set => SetValue(StartIconProperty, value); }
}
