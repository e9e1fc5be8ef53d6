// Stands in for CommunityToolkit.Maui's math converters: the parameter is an expression of numbers, the variables x (or x0)
// and x1, x2... standing for the bound values, + - * /, unary minus and parentheses.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public class MathExpressionConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is null ? null : new MathExpression((string)parameter!, [System.Convert.ToDouble(value, culture)]).Evaluate();

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}

public class MultiMathExpressionConverter : IMultiValueConverter
{
    public object? Convert(object?[] values, Type targetType, object? parameter, CultureInfo culture) =>
        values.Any(v => v is null) ? null : new MathExpression((string)parameter!, values.Select(v => System.Convert.ToDouble(v, culture)).ToArray()).Evaluate();

    public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}

internal sealed class MathExpression(string expression, double[] variables)
{
    private int _position;

    public double Evaluate()
    {
        var result = ParseSum();
        SkipSpaces();
        if (_position < expression.Length)
            throw new FormatException($"Unexpected '{expression[_position]}' at {_position} in \"{expression}\".");
        return result;
    }

    private double ParseSum()
    {
        var result = ParseProduct();
        while (TryTake('+', '-') is { } op)
            result = op == '+' ? result + ParseProduct() : result - ParseProduct();
        return result;
    }

    private double ParseProduct()
    {
        var result = ParseUnary();
        while (TryTake('*', '/') is { } op)
            result = op == '*' ? result * ParseUnary() : result / ParseUnary();
        return result;
    }

    private double ParseUnary() => TryTake('-') is not null ? -ParseUnary() : ParseOperand();

    /// <summary>
    /// The toolkit's converter also knows functions and constants. Here any name other than x finds
    /// no digits, so input such as "abs(x)" or "pi" throws FormatException.
    /// </summary>
    private double ParseOperand()
    {
        if (TryTake('(') is not null)
        {
            var inner = ParseSum();
            if (TryTake(')') is null)
                throw new FormatException($"Missing ')' in \"{expression}\".");
            return inner;
        }

        var start = _position;
        if (TryTake('x') is not null)
        {
            while (_position < expression.Length && char.IsAsciiDigit(expression[_position]))
                _position++;
            var index = _position == start + 1 ? 0 : int.Parse(expression.AsSpan(start + 1, _position - start - 1), CultureInfo.InvariantCulture);
            return variables[index];
        }

        while (_position < expression.Length && (char.IsAsciiDigit(expression[_position]) || expression[_position] == '.'))
            _position++;
        if (_position == start)
            throw new FormatException($"Expected a number at {start} in \"{expression}\".");
        return double.Parse(expression.AsSpan(start, _position - start), CultureInfo.InvariantCulture);
    }

    private char? TryTake(params char[] tokens)
    {
        SkipSpaces();
        if (_position < expression.Length && tokens.Contains(expression[_position]))
            return expression[_position++];
        return null;
    }

    private void SkipSpaces()
    {
        while (_position < expression.Length && char.IsWhiteSpace(expression[_position]))
            _position++;
    }
}
