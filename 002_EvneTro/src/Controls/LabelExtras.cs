/*
 * Declares two attached bindable properties that any BindableObject can carry: a line-height
 * multiplier and a font-feature string. Each has a static getter and an extension setter that read
 * and write the value through GetValue and SetValue.
 */
using Microsoft.Maui.Platform;

namespace EvneTro.Controls;

public static class LabelExtras
{
    /// <summary>
    /// An object that never had this set reports 1.43 from the getter, because the attached
    /// property falls back to its default value.
    /// </summary>
    public static readonly BindableProperty LineHeightMultiplierProperty =
        BindableProperty.CreateAttached(
            "LineHeightMultiplier",
            typeof(double),
            typeof(LabelExtras),
            defaultValue: 1.43);

    public static double GetLineHeightMultiplier(BindableObject bindable)
    {
        return (double)bindable.GetValue(LineHeightMultiplierProperty);
    }

    public static void SetLineHeightMultiplier(this BindableObject bindable, double value)
    {
        bindable.SetValue(LineHeightMultiplierProperty, value);
    }

    public static readonly BindableProperty FontFeatureProperty =
        BindableProperty.CreateAttached(
            "FontFeature",
            typeof(string),
            typeof(LabelExtras),
            defaultValue: null);

    /// <summary>
    /// Returns null for an object that never had a feature string set, so callers must handle that
    /// case.
    /// </summary>
    public static string GetFontFeature(BindableObject bindable)
    {
        return (string)bindable.GetValue(FontFeatureProperty);
    }

    public static void SetFontFeature(this BindableObject bindable, string value)
    {
        bindable.SetValue(FontFeatureProperty, value);
    }
}
