/*
 * Builds the outlined forward icon for sharing a journal entry from three bound flags (empty,
 * draft and dirty) and colours it by draft state. In other cases it returns
 * BindableProperty.UnsetValue, so the binding gets no value from the converter.
 */
using System.Globalization;
using EvneTro.Constants;
using EvneTro.Controls;

namespace EvneTro.Converters;

public class ShareJournalIconMultiValueConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Anything but exactly three bools, an unchanged entry or an empty entry gives UnsetValue.
        // Only a dirty, non-empty entry reaches the colour choice; for example, dirty plus draft
        // gives the primary colour.
        if (values is not [bool isEmpty, bool isDraft, bool isDirty])
        {
            return BindableProperty.UnsetValue;
        }

        if (!isDirty)
        {
            return BindableProperty.UnsetValue;
        }

        if (isEmpty)
        {
            return BindableProperty.UnsetValue;
        }

        return isDraft
                ? new MaterialIconSource
                {
                    Icon = MaterialIcons.Forward,
                    Filled = false,
                    Color = Palette.PrimaryMainColor
                }
                : new MaterialIconSource
                {
                    Icon = MaterialIcons.Forward,
                    Filled = false,
                    Color = Palette.SecondaryBackgroundColor
                }
            ;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
