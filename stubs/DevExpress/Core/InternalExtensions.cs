// Stands in for DevExpress.Maui.Core.Internal's sequence helpers.
using System.Collections.ObjectModel;

namespace DevExpress.Maui.Core.Internal;

public static class EnumerableExtensions
{
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
            action(item);
    }

    public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new(source);
}
