/*
 * Turns an integer module progress value into a list-item status icon: a filled teal check circle
 * when complete, an outlined orange history icon while in progress, and no icon otherwise;
 * converting back is not supported.
 */
using System.Globalization;
using EvneTro.Constants;
using EvneTro.Controls;

namespace EvneTro.Converters.LessonModule;

public sealed class LessonModuleListItemIconConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not int progress)
        {
            return null;
        }

        // The first arm needs progress above 0 and equal to 100, so it matches only exactly 100.
        // Values such as 50 or 150 fall to the in-progress arm, while 0, negatives and non-int
        // values give null.
        return progress switch
        {
            > 0 and 100 => new MaterialIconSource
            {
                Icon = MaterialIcons.CheckCircle, // Check icon
                Size = 20,
                Filled = true,
                Color = Palette.BrandMediumTealColor // Success green color
            },
            > 0 => new MaterialIconSource
            {
                Icon = MaterialIcons.HistoryToggleOff, // Timer icon
                Size = 20,
                Filled = false,
                Color = Palette.BrandMediumOrangeColor // Warning orange color
            },
            _ => null
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
