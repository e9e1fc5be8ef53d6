/*
 * Formats a DateTime as relative "time ago" text, first normalising it to UTC and then passing it
 * to TimeAgo.ForUtcDate. Any value that is not a DateTime yields null.
 */
using System.Globalization;
using EvneTro.I18n;

namespace EvneTro.Converters
{
    public class TimeAgoConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is not DateTime utcDate)
            {
                return null;
            }
            
            // An Unspecified kind is relabelled as UTC without shifting, while a Local value is
            // converted to UTC.
            var utc = utcDate.Kind switch
            {
                DateTimeKind.Unspecified => DateTime.SpecifyKind(utcDate, DateTimeKind.Utc),    // date is in utc
                DateTimeKind.Local => utcDate.ToUniversalTime(),
                DateTimeKind.Utc => utcDate,
                _ => utcDate
            };

            return TimeAgo.ForUtcDate(utc);
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
