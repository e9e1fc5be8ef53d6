namespace EvneTro.Converters;

[AcceptEmptyServiceProvider]
public class CollectionViewItemPaddingConverter : IValueConverter
{
    public double Spacing { get; set; }
    
    public double StartSpacing { get; set; }
    
    public double EndSpacing{ get; set; }
    
    public double Margin{ get; set; }
    
    public ScrollOrientation Orientation{ get; set; }
    
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Horizontal doubles Spacing so that, after halving below, each side gains a full Spacing.
        // Vertical gains half of it on top and bottom.
        var totalSpacing = Orientation == ScrollOrientation.Vertical ? Spacing : Spacing * 2;

        // A null or non-int value is treated as the first item.
        var index = value as int? ?? 0;

        var padding = GetPaddingForOrientation(index);
        // Other orientations keep the vertical thickness with no added spacing. With all values
        // 16, horizontal item 0 gets Left 48, Right 32; later items get 32 and 32.
        if (Orientation == ScrollOrientation.Vertical)
        {
            padding.Top += totalSpacing / 2;
            padding.Bottom += totalSpacing / 2;
        }
        else if (Orientation == ScrollOrientation.Horizontal)
        {
            padding.Left += totalSpacing / 2;
            padding.Right += totalSpacing / 2;
        }

        return padding;
    }

    private Thickness GetPaddingForOrientation(int index)
    {
        return Orientation switch
        {
            ScrollOrientation.Vertical => new Thickness
            {
                Top = index == 0 ? StartSpacing : Spacing,
                Bottom = index == 0 ? Margin : Margin
            },
            ScrollOrientation.Horizontal => new Thickness
            {
                Left = index == 0 ? (Spacing + StartSpacing) : Spacing,
                Right = EndSpacing
            },
            _ => new Thickness
            {
                Top = index == 0 ? StartSpacing : Spacing,
                Bottom = index == 0 ? Margin : Margin
            }
        };
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value;
    }
}
