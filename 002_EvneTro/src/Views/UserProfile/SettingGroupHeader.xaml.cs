/*
 * A horizontal row that pairs an icon with a title, both exposed as bindable properties. Each
 * property's change callback pushes the new value straight into the matching element from the
 * markup, so bindings and direct sets both update what is shown.
 */
using EvneTro.Constants;
using EvneTro.Controls;

namespace EvneTro.Views.UserProfile;

public partial class SettingGroupHeader : HorizontalStackLayout
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title),
        typeof(string),
        typeof(SettingGroupHeader),
        string.Empty,
        propertyChanged: TitlePropertyChanged);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(
        nameof(IconSource),
        typeof(MaterialIconSource),
        typeof(SettingGroupHeader),
        default(MaterialIconSource),
        propertyChanged: IconSourcePropertyChanged);

    public MaterialIconSource IconSource
    {
        get => (MaterialIconSource)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }

    public SettingGroupHeader()
    {
        InitializeComponent();
    }

    static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Title defaults to an empty string, so this runs only once a different value is set; a
        // null value is ignored and the old text stays.
        if (newValue is string title)
        {
            ((SettingGroupHeader)bindable).TitleLabel.Text = title;
        }
    }

    static void IconSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // A null icon fails the type pattern, so the image keeps its previous source instead of
        // being cleared.
        if (newValue is MaterialIconSource iconSource)
        {
            ((SettingGroupHeader)bindable).IconImage.Source = iconSource;
        }
    }
}
