using System.Text.RegularExpressions;

namespace EvneTro.Converters;

public class TextToTextWithLinksConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return null;
        }

        var text = value.ToString();

        if (parameter == null)
        {
            return text;
        }

        var hashtagRegex = new Regex(@"#(\w+)");
        var mentionRegex = new Regex(@"@(\w+)");

        var formattedString = new FormattedString();

        int lastIndex = 0;
        // One combined pattern finds hashtags and mentions left to right. Text between and after
        // matches becomes uncoloured spans, so "Hi #a" gives "Hi ", "#a" and a trailing empty
        // span.
        foreach (Match match in Regex.Matches(text!, $@"({hashtagRegex}|{mentionRegex})"))
        {
            formattedString.Spans.Add(new Span { Text = text!.Substring(lastIndex, match.Index - lastIndex) });
            // The parameter must be a Color, or this cast throws.
            formattedString.Spans.Add(new Span { Text = match.Value, TextColor = (Color)parameter });
            lastIndex = match.Index + match.Length;
        }
        formattedString.Spans.Add(new Span { Text = text!.Substring(lastIndex) });

        return formattedString;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value;
    }
}
