/*
 * Configures the DevExpress radial progress bar as a 20-by-20 indeterminate spinner: a transparent
 * full ring with a 2-unit arc in the primary colour.
 */
using EvneTro.Constants;
using DevExpress.Maui.Gauges;

namespace EvneTro.Controls;

public class LoadingIndicator : RadialProgressBar
{
    public LoadingIndicator()
    {
        IsIndeterminate = true;
        WidthRequest = 20;
        HeightRequest = 20;
        Fill = Brush.Transparent;
        ValueIndicatorFill = Palette.PrimaryMainColor;
        StartAngle = 0;
        SweepAngle = 360;
        Thickness = 2;
        ValueIndicatorThickness = 2;
    }
}
