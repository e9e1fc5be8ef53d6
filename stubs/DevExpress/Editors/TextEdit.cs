// Stands in for DevExpress.Maui.Editors' TextEdit and PasswordEdit: a text box whose text binds both ways; the return key
// raises Completed and runs ReturnCommand.
using System.Windows.Input;

namespace DevExpress.Maui.Editors;

public enum AutofillContentType
{
    None,
    Username,
    Password,
    CurrentPassword,
}

/// <summary>
/// No keyboard feeds this stub: Text changes only through code or its binding, and SendCompleted
/// plays a return-key press, which the DevExpress editor gets from the platform keyboard.
/// </summary>
public class TextEdit : EditBase
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextEdit), null, BindingMode.TwoWay);
    public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(TextEdit));
    public static readonly BindableProperty AutofillContentTypeProperty = BindableProperty.Create(nameof(AutofillContentType), typeof(AutofillContentType), typeof(TextEdit), AutofillContentType.None);
    public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(TextEdit), Keyboard.Default);
    public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(TextEdit), ReturnType.Default);
    public static readonly BindableProperty ReturnCommandProperty = BindableProperty.Create(nameof(ReturnCommand), typeof(ICommand), typeof(TextEdit));
    public static readonly BindableProperty TextFontFamilyProperty = BindableProperty.Create(nameof(TextFontFamily), typeof(string), typeof(TextEdit));
    public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(TextEdit), 16.0);

    public event EventHandler? Completed;

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public string? PlaceholderText { get => (string?)GetValue(PlaceholderTextProperty); set => SetValue(PlaceholderTextProperty, value); }
    public AutofillContentType AutofillContentType { get => (AutofillContentType)GetValue(AutofillContentTypeProperty); set => SetValue(AutofillContentTypeProperty, value); }
    public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
    public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }
    public ICommand? ReturnCommand { get => (ICommand?)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }
    public string? TextFontFamily { get => (string?)GetValue(TextFontFamilyProperty); set => SetValue(TextFontFamilyProperty, value); }
    public double TextFontSize { get => (double)GetValue(TextFontSizeProperty); set => SetValue(TextFontSizeProperty, value); }

    /// <summary>
    /// The user presses the return key.
    /// </summary>
    public void SendCompleted()
    {
        if (!IsEnabled)
            return;
        Completed?.Invoke(this, EventArgs.Empty);
        if (ReturnCommand?.CanExecute(null) == true)
            ReturnCommand.Execute(null);
    }
}

public class PasswordEdit : TextEdit
{
}
