/*
 * Finds the largest selected value in one pass with a single enumerator, using the default
 * comparer for TResult.
 */
using System.Collections.Generic;

namespace System.Linq;

public static class CrEnumerableExtensions
{
  /// <summary>
  /// Returns the largest selected value, or the default value when the sequence is empty.
  /// </summary>
  public static TResult MaxOrDefault<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector, TResult defaultValue = default)
  {
    ArgumentNullException.ThrowIfNull(source, nameof(source));
    ArgumentNullException.ThrowIfNull(selector, nameof(selector));

    using var enumerator = source.GetEnumerator();

    if (!enumerator.MoveNext())
    {
      return defaultValue;
    }

    // The first selected value seeds the maximum, so defaultValue never takes part in the
    // comparison. For values 3, 7, 5 the result is 7. Only a strictly greater value replaces the
    // current maximum, so ties keep the earlier one.
    var max = selector(enumerator.Current);
    while (enumerator.MoveNext())
    {
      var value = selector(enumerator.Current);
      if (Comparer<TResult>.Default.Compare(value, max) > 0)
      {
        max = value;
      }
    }

    return max;
  }
}
