using DevExpress.Maui.Controls;

namespace EvneTro.Controls;

/// <summary>
/// A popup that hands itself to its view model through Controller, so the view model can open and
/// close it.
/// </summary>
public class ControlledPopup : DXPopup, IControlledPopup
{
    public static readonly BindableProperty ControllerProperty =
        BindableProperty.Create(nameof(Controller), typeof(IControlledPopup), typeof(ControlledPopup),
            defaultBindingMode: BindingMode.OneWayToSource, defaultValueCreator: bindable => (ControlledPopup)bindable);

    public IControlledPopup Controller
    {
        get => (IControlledPopup)GetValue(ControllerProperty);
        set => SetValue(ControllerProperty, value);
    }
}
