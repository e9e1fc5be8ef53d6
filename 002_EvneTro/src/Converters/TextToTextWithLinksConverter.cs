/*
 * Builds a FormattedString from plain text, splitting it into ordinary spans and link spans. Each
 * URL match becomes a span in the primary colour with semibold body typography. A tap gesture on
 * that span opens the matched text in the system launcher. Non-string values pass through
 * unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Constants;
using EvneTro.Controls;

namespace EvneTro.Converters;

[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Follow Microsoft")]
public partial class TextToTextWithLinksConverter : IValueConverter
{
    [GeneratedRegex(@"\b(?:https?://|www\.)\S+", RegexOptions.IgnoreCase | RegexOptions.Compiled, "en-US")]
    private static partial Regex UrlRegex();

    /// <summary>
    /// This is a lazy iterator, so spans and the command are only created when Convert enumerates
    /// it.
    /// </summary>
    private static IEnumerable<Span> BuildLabelText(string text)
    {
        var lastIndex = 0;

        var matches = UrlRegex().Matches(text);

        if (matches.Count == 0)
        {
            yield return new Span { Text = text };
            yield break;
        }
        
        var tapCommand = new AsyncRelayCommand<string>(url =>
        {
            var target = url is not null && !url.StartsWith("http", StringComparison.OrdinalIgnoreCase)
                ? "https://" + url
                : url;
            return Launcher.OpenAsync(new Uri(target!));
        });

        foreach (Match match in matches.Cast<Match>())
        {
            // This emits the plain text between the end of the previous match and the start of
            // this one, and skips it when two matches touch.
            if (match.Index > lastIndex)
            {
                // Normal (non-link) text span
                yield return new Span { Text = text.Substring(lastIndex, match.Index - lastIndex) };
            }

            var span = new Span { Text = match.Value, TextColor = Palette.PrimaryMainColor};
            Typography.SetTypographyStyle(span, TypographyStyle.Body1SemiBold);
            
            var tap = new TapGestureRecognizer { Command = tapCommand, CommandParameter = match.Value };
            span.GestureRecognizers.Add(tap);

            yield return span;
            // The cursor moves past the link so the next gap or the tail starts right after it.
            lastIndex = match.Index + match.Length;
        }

        // This emits any text after the last link.
        if (lastIndex < text.Length)
        {
            yield return new Span { Text = text.Substring(lastIndex) };
        }
    }

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // A null or non-string value is returned unchanged rather than converted.
        if (value is not string text)
        {
            return value;
        }

        var spans = BuildLabelText(text);

        var formattedString = new FormattedString();

        foreach (var item in spans)
        {
            formattedString.Spans.Add(item);
        }

        return formattedString;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
