using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics.Converters;

namespace EvneTro.Controls
{
    /// <summary>
    /// This enum specifies available typography styles in TypographyLabel.
    /// It can also be achieved by <see cref="Label"/> usage, but it requires writing additional properties such as
    /// <see cref="Label.StyleClass"/>
    /// </summary>
    public enum TypographyStyle
    {
        #region Body2

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 14, LineHeight - 1.430
        /// </summary>
        [Typography(Typography.FontRegular, fontSize: 14, lineHeight: 1.43)]
        Body2 = 1,

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 14, LineHeight - 1.430, FontFeature - "tnum"
        /// </summary>
        [Typography(fontFamily: Typography.FontRegular, fontSize: 14, lineHeight: 1.43, fontFeatures: Typography.TabularNumbersFeature)]
        Body2TabularNumbers,

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 14, LineHeight - 1.430
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 14, lineHeight: 1.43)]
        Body2SemiBold,

        /// <summary>
        /// FontFamily - "InterItalic", FontSize - 14, LineHeight - 1.430
        /// </summary>
        [Typography(fontFamily: Typography.FontItalic, fontSize: 14, lineHeight: 1.43)]
        Body2Italic,

        #endregion Body2

        #region Body1

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 16, LineHeight - 1.500
        /// </summary>
        [Typography(fontFamily: Typography.FontRegular, fontSize: 16, lineHeight: 1.5)]
        Body1,

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 16, LineHeight - 1.500, FontFeature - "tnum"
        /// </summary>
        [Typography(fontFamily: Typography.FontRegular, fontSize: 16, lineHeight: 1.5, fontFeatures: Typography.TabularNumbersFeature)]
        Body1TabularNumbers,

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 16, LineHeight - 1.500
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 16, lineHeight: 1.5)]
        Body1SemiBold,

        #endregion Body1

        #region Subtitle2

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 14, LineHeight - 1.571
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 14, lineHeight: 1.57)]
        Subtitle2,

        #endregion Subtitle2

        #region Subtitle1

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 16, LineHeight - 1.75
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 16, lineHeight: 1.75)]
        Subtitle1,

        #endregion Subtitle1

        #region H6

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 20, LineHeight - 1.6
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 20, lineHeight: 1.6)]
        H6,

        #endregion H6

        #region H5

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 24, LineHeight - 1.333
        /// </summary>
        [Typography(fontFamily: Typography.FontRegular, fontSize: 24, lineHeight: 1.33)]
        H5,

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 24, LineHeight - 1.333
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 24, lineHeight: 1.33)]
        H5Bold,

        #endregion H5

        #region H4

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 34, LineHeight - 1.235
        /// </summary>
        [Typography(fontFamily: Typography.FontRegular, fontSize: 34, lineHeight: 1.24)]
        H4,

        #endregion H4

        #region HelperText | InputText Element | Tooltip

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 14, LineHeight - 1.430
        /// </summary>
        [Typography(fontFamily: Typography.FontRegular, fontSize: 14, lineHeight: 1.43)]
        HelperText,

        #endregion HelperText | InputText Element | Tooltip

        #region Caption

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 12, LineHeight - 1.667
        /// </summary>
        [Typography(fontFamily: Typography.FontRegular, fontSize: 12, lineHeight: 1.67)]
        Caption,

        /// <summary>
        /// FontFamily - "InterItalic", FontSize - 12, LineHeight - 1.667
        /// </summary>
        [Typography(fontFamily: Typography.FontItalic, fontSize: 12, lineHeight: 1.67)]
        CaptionItalic,

        #endregion Caption

        #region Overline

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 12, LineHeight - 1.333
        /// </summary>
        [Typography(fontFamily: Typography.FontRegular, fontSize: 12, lineHeight: 1.33)]
        Overline,

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 12, LineHeight - 1.333
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 12, lineHeight: 1.33)]
        OverlineSemiBold,

        [Typography(fontFamily: Typography.FontRegular, fontSize: 12, lineHeight: 1.33)]
        TextRegular12,

        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 12, lineHeight: 1.33)]
        TextSemiBold12,

        #endregion Overline

        #region InputText Element

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 16, LineHeight - 1.188
        /// </summary>
        [Typography(fontFamily: Typography.FontRegular, fontSize: 16, lineHeight: 1.19)]
        InputText,

        #endregion InputText Element

        #region Tooltip

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 14, LineHeight - 1.285657
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 14, lineHeight: 1.29)]
        Tooltip,

        #endregion Tooltip

        #region ButtonLarge

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 15, LineHeight - 1.733
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 15, lineHeight: 1.73)]
        ButtonLarge,

        #endregion ButtonLarge

        #region ButtonMedium

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 14, LineHeight - 1.714
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 14, lineHeight: 1.71)]
        ButtonMedium,

        #endregion ButtonMedium

        #region ButtonSmall

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 13, LineHeight - 1.714
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 13, lineHeight: 1.71)]
        ButtonSmall,

        #endregion ButtonSmall

        #region ChipComponents

        /// <summary>
        /// FontFamily - "InterRegular", FontSize - 14, LineHeight - 1.286
        /// </summary>
        [Typography(fontFamily: Typography.FontRegular, fontSize: 14, lineHeight: 1.29)]
        ComponentsChip,

        #endregion ChipComponents

        #region IconBadgeComponents

        /// <summary>
        /// FontFamily - "InterSemiBold", FontSize - 11, LineHeight - 1.454545
        /// </summary>
        [Typography(fontFamily: Typography.FontSemiBold, fontSize: 11, lineHeight: 1.454545454545)]
        IconBadge,

        #endregion IconBadgeComponents

        /// <summary>
        /// Typography style is not specified
        /// </summary>
        Unspecified = 0,
    }
}
