/*
 * Turns an item's position in a collection into the padding Thickness around that item. Interior
 * items get half of Spacing on both leading and trailing sides, so two neighbours together leave a
 * full Spacing gap. The first and last items use StartSpacing and EndSpacing instead, and Margin
 * pads the cross axis.
 */
using System.Globalization;
using EvneTro.ViewModels;
using Microsoft.Maui.Controls;

namespace EvneTro.Converters;

public class CollectionViewItemPaddingConverter : IValueConverter
{
    public ScrollOrientation Orientation { get; set; }

    public double Spacing { get; set; }

    /// <summary>
    /// Spacing placed before first item
    /// </summary>
    public double StartSpacing { get; set; }

    /// <summary>
    /// Spacing placed after last item
    /// </summary>
    public double EndSpacing { get; set; }

    /// <summary>
    /// Margin of surrounding spacing elements, the "from side" spacing.
    /// </summary>
    public double Margin { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // With Spacing 10 each side gets 5, and two adjacent items together leave a gap of 10.
        double startSpacing = Spacing / 2;
        double endSpacing = startSpacing;

        // Any value that is not a CollectionItemPosition gets half spacing on both ends.
        if (value is CollectionItemPosition position)
        {
            // A single-item list is both first and last, so it takes StartSpacing and EndSpacing.
            if (position.IsFirst)
            {
                startSpacing = StartSpacing;
            }

            if (position.IsLast)
            {
                endSpacing = EndSpacing;
            }
        }

        // The scroll direction decides which axis gets the spacing and which gets Margin.
        return Orientation == ScrollOrientation.Horizontal
            ? new Thickness(startSpacing, Margin, endSpacing, Margin)
            : new Thickness(Margin, startSpacing, Margin, endSpacing);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
