using System.Text.RegularExpressions;

namespace EvneTro.Core.Extensions;

public static partial class StringExtensions
{
    [GeneratedRegex("[\"“](.+?)[\"”]")]
    private static partial Regex QuotedText();

    /// <summary>
    /// Finds the first text in straight or curly double quotes.
    /// </summary>
    public static bool GetTextBetweenQuotes(this string text, out string quoted)
    {
        var match = QuotedText().Match(text);
        quoted = match.Success ? match.Groups[1].Value : string.Empty;
        return match.Success;
    }

    /// <summary>
    /// Symbols are characters that are neither letters, digits nor white space.
    /// </summary>
    public static bool ContainsPasswordSymbols(this string? password)
    {
        return password?.Any(c => char.IsPunctuation(c) || char.IsSymbol(c)) ?? false;
    }
}
