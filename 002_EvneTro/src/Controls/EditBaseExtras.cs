using DevExpress.Maui.Editors;

namespace EvneTro.Controls;

/// <summary>
/// Builds an editor's LabelText from Label, with " *" appended when IsRequired.
/// </summary>
public static class EditBaseExtras
{
    public static readonly BindableProperty IsRequiredProperty =
        BindableProperty.CreateAttached("IsRequired", typeof(bool), typeof(EditBaseExtras), false, propertyChanged: OnChanged);

    public static readonly BindableProperty LabelProperty =
        BindableProperty.CreateAttached("Label", typeof(string), typeof(EditBaseExtras), null, propertyChanged: OnChanged);

    public static bool GetIsRequired(BindableObject bindable) => (bool)bindable.GetValue(IsRequiredProperty);

    public static void SetIsRequired(BindableObject bindable, bool value) => bindable.SetValue(IsRequiredProperty, value);

    public static string? GetLabel(BindableObject bindable) => (string?)bindable.GetValue(LabelProperty);

    public static void SetLabel(BindableObject bindable, string? value) => bindable.SetValue(LabelProperty, value);

    private static void OnChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Only EditBase controls react; on other objects these properties do nothing.
        if (bindable is EditBase edit)
        {
            // Runs when either property changes; a required field with no Label shows just " *".
            edit.LabelText = GetIsRequired(edit) ? $"{GetLabel(edit)} *" : GetLabel(edit);
        }
    }
}
