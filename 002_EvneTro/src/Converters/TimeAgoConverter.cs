using EvneTro.Core.Utils;

namespace EvneTro.Converters;

[AcceptEmptyServiceProvider]
public class TimeAgoConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return null;
        }

        // The value must be a string; any other non-null type makes this cast throw.
        return ((string)value).ToLocalTime().TimeAgo();
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value;
    }
}
