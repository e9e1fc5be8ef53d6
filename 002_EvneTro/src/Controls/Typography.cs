/*
 * Applies named text styles to controls through the attached TypographyStyle property. Each
 * TypographyStyle enum member carries a TypographyAttribute holding font family, size, line-height
 * multiplier, auto-scaling and font feature. A static dictionary built by reflection maps each
 * member to its attribute. When the property changes, the matching style is copied onto the
 * control, and each supported control type receives only the settings it exposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommunityToolkit.Maui.Views;
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;

namespace EvneTro.Controls;

public static class Typography
{
    public const string FontLight = "InterLight";
    public const string FontRegular = "InterRegular";
    public const string FontMedium = "InterMedium";
    public const string FontSemiBold = "InterSemiBold";
    public const string FontBold = "InterBold";
    public const string FontItalic = "InterItalic";

    public const string IconFontFilled = "MaterialFilled";
    public const string IconFontOutlined = "MaterialOutlined";

    /// <summary>
    /// OpenType feature tag for tabular, fixed-width digits.
    /// </summary>
    public const string TabularNumbersFeature = "tnum";

    public static readonly BindableProperty TypographyStyleProperty =
        BindableProperty.CreateAttached("TypographyStyle", typeof(TypographyStyle), typeof(Typography),
            TypographyStyle.Unspecified, BindingMode.OneWay, propertyChanged: StylePropertyChanged);

    /// <summary>
    /// The literal fields of the enum type are its members. A member without the attribute maps to
    /// null, and two members sharing a value make ToDictionary throw when the type is initialized.
    /// </summary>
    private static readonly IReadOnlyDictionary<TypographyStyle, ITypography> _typographyStyles = typeof(TypographyStyle)
        .GetFields()
        .Where(field => field.IsLiteral)
        .ToDictionary(
            field => (TypographyStyle)field.GetRawConstantValue()!,
            field => (ITypography)field.GetCustomAttribute<TypographyAttribute>()!);

    private static void StylePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        // A member mapped to null leaves the control unchanged; a value not declared in the enum
        // throws KeyNotFoundException from the lookup.
        if (GetTypographyFor((TypographyStyle)newvalue) is not {} typography)
        {
            return;
        }

        // Types not listed below are ignored.
        switch (bindable)
        {
            // Only Label also receives line height, font feature and the auto-scaling flag.
            case Label label:
                label.FontFamily = typography.FontFamily;
                label.FontSize = typography.FontSize;
                label.SetLineHeightMultiplier(typography.LineHeightMultiplier);
                label.SetFontFeature(typography.FontFeature);
                label.FontAutoScalingEnabled = typography.AutoScalingEnabled;
                break;

            case Span span:
                span.FontFamily = typography.FontFamily;
                span.FontSize = typography.FontSize;
                break;
            
            case AvatarView avatarView:
                avatarView.FontFamily = typography.FontFamily;
                avatarView.FontSize = typography.FontSize;
                break;

            case DXButton button:
                button.FontFamily = typography.FontFamily;
                button.FontSize = typography.FontSize;
                break;

            // TextEdit exposes its text font through the TextFontFamily and TextFontSize
            // properties.
            case TextEdit textEdit:
                textEdit.TextFontFamily = typography.FontFamily;
                textEdit.TextFontSize = typography.FontSize;
                break;

            case Editor editor:
                editor.FontFamily = typography.FontFamily;
                editor.FontSize = typography.FontSize;
                break;
        }
    }

    public static TypographyStyle GetTypographyStyle(BindableObject bindable)
        => (TypographyStyle)bindable.GetValue(TypographyStyleProperty);

    public static void SetTypographyStyle(BindableObject bindable, TypographyStyle value)
        => bindable.SetValue(TypographyStyleProperty, value);

    /// <summary>
    /// Throws KeyNotFoundException for values not declared in TypographyStyle.
    /// </summary>
    public static ITypography GetTypographyFor(TypographyStyle style) => _typographyStyles[style];
}

[AttributeUsage(AttributeTargets.Field)]
public class TypographyAttribute : Attribute, ITypography
{
    /// <summary>
    /// Unset arguments give regular weight at size 14 with a 1.43 line-height multiplier,
    /// auto-scaling on and no font feature.
    /// </summary>
    public TypographyAttribute(string fontFamily = Typography.FontRegular, double fontSize = 14,
        double lineHeight = 1.43, bool scalingEnabled = true,
        string? fontFeatures = null)
    {
        FontFamily = fontFamily;
        FontSize = fontSize;
        LineHeightMultiplier = lineHeight;
        AutoScalingEnabled = scalingEnabled;
        FontFeature = fontFeatures;
    }

    public string FontFamily { get; }
    public double FontSize { get; }
    public double LineHeightMultiplier { get; }
    public bool AutoScalingEnabled { get; }

    public string? FontFeature { get; }
}
