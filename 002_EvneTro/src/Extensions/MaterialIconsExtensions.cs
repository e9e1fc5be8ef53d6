/*
 * Turns an icon's numeric value, taken as a Unicode code point, into its glyph string.
 */
using EvneTro.Controls;

namespace EvneTro.Extensions;

public static class MaterialIconsExtensions
{
    public static string ToGlyph(this MaterialIcons icon) => char.ConvertFromUtf32((int)icon);
}
