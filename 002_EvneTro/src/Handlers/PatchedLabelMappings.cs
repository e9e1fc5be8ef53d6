using EvneTro.Controls;
using Microsoft.Maui.Handlers;

namespace EvneTro.Handlers;

/// <summary>
/// Applies the LabelExtras settings to labels: LineHeight takes the multiplier, rounded so that font size times
/// multiplier is a whole number of units. Padding and font features keep MAUI's own mappings, as this platform's label
/// has no setting for them.
/// </summary>
public static class PatchedLabelMappings
{
    private static readonly Dictionary<(double FontSize, double Multiplier), double> s_lineHeights = [];

    /// <summary>
    /// Forgets the line heights worked out so far; they depend on the theme's font sizes.
    /// </summary>
    public static void ClearFontSizeCache()
    {
        lock (s_lineHeights)
        {
            s_lineHeights.Clear();
        }
    }

    public static void MapLineHeightMultiplier(ILabelHandler handler, ILabel label)
    {
        if (label is not Label { FontSize: > 0 } view)
        {
            return;
        }

        var key = (view.FontSize, Multiplier: LabelExtras.GetLineHeightMultiplier(view));
        lock (s_lineHeights)
        {
            if (!s_lineHeights.TryGetValue(key, out var lineHeight))
            {
                lineHeight = s_lineHeights[key] = Math.Round(key.FontSize * key.Multiplier) / key.FontSize;
            }

            view.LineHeight = lineHeight;
        }
    }

    public static void MapPadding(ILabelHandler handler, ILabel label)
    {
        LabelHandler.MapPadding(handler, label);
    }

    public static void MapFontFeature(ILabelHandler handler, ILabel label)
    {
    }
}
