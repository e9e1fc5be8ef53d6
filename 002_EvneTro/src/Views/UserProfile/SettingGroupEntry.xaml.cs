/*
 * A grid that shows a bindable title: when Title changes, its change callback copies the new text
 * into the label defined in the markup.
 */
using EvneTro.Constants;
using EvneTro.Controls;

namespace EvneTro.Views.UserProfile;

public partial class SettingGroupEntry : Grid
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title),
        typeof(string),
        typeof(SettingGroupEntry),
        default(string?),
        propertyChanged: TitlePropertyChanged);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public SettingGroupEntry()
    {
        InitializeComponent();
    }

    static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // A null new value fails the string pattern, so clearing Title leaves the label showing
        // its previous text.
        if (newValue is string title)
        {
            ((SettingGroupEntry)bindable).TitleLabel.Text = title;
        }
    }
}
