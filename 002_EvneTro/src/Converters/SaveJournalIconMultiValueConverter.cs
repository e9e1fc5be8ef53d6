/*
 * Picks the colour of the journal save icon from two bound flags, whether the entry is empty and
 * whether it is a draft. The icon is the same outlined save glyph in every case.
 */
using System.Globalization;
using EvneTro.Constants;
using EvneTro.Controls;

namespace EvneTro.Converters;

public class SaveJournalIconMultiValueConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // A wrong number or type of values is handled like empty content, so an icon is still
        // returned, coloured transparent rather than left out.
        if (values is not [bool isEmpty, bool isDraft] || isEmpty)
        {
            // Hide if no content filled in
            return new MaterialIconSource
            {
                Icon = MaterialIcons.Save,
                Filled = false,
                Color = Palette.TransparentColor
            };
        }

        return isDraft
            ? new MaterialIconSource
            {
                Icon = MaterialIcons.Save,
                Filled = false,
                Color = Palette.PrimaryMainColor
            }
            : new MaterialIconSource
            {
                Icon = MaterialIcons.Save,
                Filled = false,
                Color = Palette.SecondaryBackgroundColor
            };
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
