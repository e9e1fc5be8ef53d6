/*
 * Shows a bindable text string inside a label; each change to Text goes through the bindable
 * property, whose callback copies the new value into TextLabel.
 */
using Microsoft.Maui.Controls;

namespace EvneTro.Pages.Lesson;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LessonsEmptyView : ContentView
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text),
        typeof(string),
        typeof(LessonsEmptyView),
        propertyChanged: TextPropertyChanged);

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public LessonsEmptyView()
    {
        InitializeComponent();
    }

    private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // A null or non-string new value fails this match, so the label keeps its previous text.
        if (bindable is LessonsEmptyView lessonsEmptyView && newValue is string text)
        {
            lessonsEmptyView.TextLabel.Text = text;
        }
    }
}
