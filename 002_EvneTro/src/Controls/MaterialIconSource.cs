/*
 * Turns a MaterialIcons enum value into a font-based image source. Setting Icon stores the glyph
 * that ToGlyph returns, and setting Filled switches between the filled and outlined icon fonts.
 * Both updates run in property-changed callbacks, so Glyph and FontFamily follow the bindable
 * properties rather than being worked out when read.
 */
using EvneTro.Constants;
using EvneTro.Extensions;

namespace EvneTro.Controls;

[ContentProperty(nameof(Icon))]
public class MaterialIconSource : FontImageSource
{
    public static readonly BindableProperty FilledProperty = BindableProperty.Create(
        nameof(Filled),
        typeof(bool),
        typeof(MaterialIconSource),
        null,
        BindingMode.OneWay,
        propertyChanged: FilledOnChanged);

    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(
            nameof(Icon),
            typeof(MaterialIcons),
            typeof(MaterialIconSource),
            propertyChanged: IconPropertyOnChanged);

    public MaterialIcons Icon
    {
        get => (MaterialIcons)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public bool Filled
    {
        get => (bool)GetValue(FilledProperty);
        set => SetValue(FilledProperty, value);
    }

    /// <summary>
    /// The outlined font is set here because FilledOnChanged runs only when Filled changes, so an
    /// icon that never sets Filled keeps the outlined font.
    /// </summary>
    public MaterialIconSource()
    {
        Color = Palette.TextPrimaryColor;
        FontFamily = Typography.IconFontOutlined;
        Size = 24;
    }

    private static void FilledOnChanged(
        BindableObject bindable,
        object oldValue,
        object newValue)
    {
        MaterialIconSource materialIcon = (MaterialIconSource)bindable;
        // Any value other than true, including null, selects the outlined font.
        materialIcon.FontFamily = newValue is true ? Typography.IconFontFilled : Typography.IconFontOutlined;
    }

    private static void IconPropertyOnChanged(
        BindableObject bindable,
        object oldValue,
        object newValue)
    {
        MaterialIconSource materialIcon = (MaterialIconSource)bindable;
        // The unboxing cast assumes the new value is a MaterialIcons, which the property's
        // declared type requires.
        materialIcon.Glyph = ((MaterialIcons)newValue).ToGlyph();
    }
}
