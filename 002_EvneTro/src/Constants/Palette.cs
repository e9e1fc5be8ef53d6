/*
 * Named UI colors built from hex strings by Color.FromArgb. Six-digit values are fully opaque, and
 * eight-digit values put the alpha byte first. Several faded colors reuse a base color under a
 * lower alpha. CommentAvatarColors gathers five brand colors into a list. Static field
 * initializers run in textual order, so that list must stay below the fields it reads. If it were
 * moved above them, it would capture null entries.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Graphics;

namespace EvneTro.Constants;

[ExcludeFromCodeCoverage]
public static class Palette
{
    public static readonly Color White = Color.FromArgb("#FFFFFF");
    public static readonly Color Black = Color.FromArgb("#000000");
    /// <summary>
    /// Alpha 0x1F is 31/255, so this is black at roughly 12% opacity.
    /// </summary>
    public static readonly Color BlackFaded = Color.FromArgb("#1F000000");
    public static readonly Color Gray100 = Color.FromArgb("#E1E1E1");
    public static readonly Color Gray200 = Color.FromArgb("#C8C8C8");
    public static readonly Color Gray300 = Color.FromArgb("#ACACAC");
    public static readonly Color Gray400 = Color.FromArgb("#919191");
    public static readonly Color Gray500 = Color.FromArgb("#6E6E6E");
    public static readonly Color Gray600 = Color.FromArgb("#404040");
    public static readonly Color Gray900 = Color.FromArgb("#212121");
    public static readonly Color Gray950 = Color.FromArgb("#141414");

    public static readonly Color TextPrimaryColor = Color.FromArgb("#000000");
    public static readonly Color TextSecondaryColor = Color.FromArgb("#666666");
    public static readonly Color PrimaryContrastColor = Color.FromArgb("#FFFFFF");
    public static readonly Color TextDisabledColor = Color.FromArgb("#BDBDBD");
    public static readonly Color TextHintColor = Color.FromArgb("#A3A3A3");
    /// <summary>
    /// Holds the same value as OtherDividerColor below.
    /// </summary>
    public static readonly Color PrimaryBackgroundDisabledColor = Color.FromArgb("#E0E0E0");
    public static readonly Color PrimaryBackgroundColor = Color.FromArgb("#F4EEF6");
    /// <summary>
    /// Holds the same value as BackgroundColor below.
    /// </summary>
    public static readonly Color SecondaryBackgroundColor = Color.FromArgb("#EBEEF2");

    // Primary
    public static readonly Color PrimaryMainColor = Color.FromArgb("#72258B");
    /// <summary>
    /// This is PrimaryMainColor's 72258B with alpha 0x14, which is 20/255, or about 8% opacity.
    /// </summary>
    public static readonly Color PrimaryMainFadedColor = Color.FromArgb("#1472258B");
    public static readonly Color BrandCrBlueColor = Color.FromArgb("#002158");
    public static readonly Color PrimaryLightColor = Color.FromArgb("#DCC8E2");
    public static readonly Color PrimaryPressedColor = Color.FromArgb("#521b65");

    // Background
    public static readonly Color BackgroundColor = Color.FromArgb("#EBEEF2");

    // Error
    public static readonly Color ErrorMainColor = Color.FromArgb("#D32F2F");
    public static readonly Color ErrorDarkColor = Color.FromArgb("#B11030");
    public static readonly Color ErrorLightColor = Color.FromArgb("#E99797");
    public static readonly Color ErrorDarkTextColor = Color.FromArgb("#7D0E24");
    public static readonly Color ErrorContrastTextColor = Color.FromArgb("#FFFFFF");
    public static readonly Color ErrorLightBackgroundColor = Color.FromArgb("#FBEAEA");
    /// <summary>
    /// Holds the same value as ErrorMainColor.
    /// </summary>
    public static readonly Color ErrorBorderColor = Color.FromArgb("#D32F2F");

    // Success
    public static readonly Color SuccessMainColor = Color.FromArgb("#2E7D32");
    public static readonly Color SuccessDarkColor = Color.FromArgb("#256428");
    public static readonly Color SuccessLightColor = Color.FromArgb("#96BE98");
    public static readonly Color SuccessDarkTextColor = Color.FromArgb("#123214");
    public static readonly Color SuccessContrastTextColor = Color.FromArgb("#FFFFFF");
    public static readonly Color SuccessLightBackgroundColor = Color.FromArgb("#EAF2EA");
    /// <summary>
    /// Holds the same value as SuccessMainColor.
    /// </summary>
    public static readonly Color SuccessBorderColor = Color.FromArgb("#2E7D32");

    // Brand
    public static readonly Color BrandLightGreenColor = Color.FromArgb("#A4CF60");
    /// <summary>
    /// These brand fields, with BrandCrBlueColor, feed CommentAvatarColors. They must stay declared
    /// above that list, or the list would read them before they are set.
    /// </summary>
    public static readonly Color BrandMediumTealColor = Color.FromArgb("#00857A");
    public static readonly Color BrandMediumBlueColor = Color.FromArgb("#2274D8");
    public static readonly Color BrandMediumOrangeColor = Color.FromArgb("#E6751E");
    public static readonly Color BrandPinkColor = Color.FromArgb("#FB5F94");

    // Other
    public static readonly Color OtherStrokeColor = Color.FromArgb("#C4C4C4");
    public static readonly Color OtherSnackbar = Color.FromArgb("#323232");
    public static readonly Color OtherDividerColor = Color.FromArgb("#E0E0E0");

    // Snackbar
    public static readonly Color SnackbarActionButtonTextColor = Color.FromArgb("#2AB3FD");

    // Modal Backdrop
    public static readonly Color BackdropColor = Color.FromArgb("#40002158");

    /// <summary>
    /// Alpha 00 makes this fully transparent, whatever its color channels hold. BackdropColor above
    /// applies the same scheme: 0x40 (64/255, about 25%) over BrandCrBlue.
    /// </summary>
    public static readonly Color TransparentColor = Color.FromArgb("#00000000");

    //Chat
    public static readonly List<Color> CommentAvatarColors =
    [
        BrandCrBlueColor,
        BrandMediumTealColor,
        BrandMediumBlueColor,
        BrandMediumOrangeColor,
        BrandPinkColor
    ];
}
