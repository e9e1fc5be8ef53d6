/*
 * DevExpress button flattened into a borderless, transparent, zero-padding surface whose content
 * fills it, showing Gray100 only while pressed.
 */
using DevExpress.Maui.Core;
using EvneTro.Constants;

namespace EvneTro.Controls;

public class TouchArea : DXButton
{
    public TouchArea()
    {
        BackgroundColor = Colors.Transparent;
        DisabledBackgroundColor = Colors.Transparent;
        PressedBackgroundColor = Palette.Gray100;
        BorderThickness = 0;
        CornerRadius = 0;
        Padding = 0;
        Margin = 0;

        HorizontalContentAlignment = LayoutAlignment.Fill;
        VerticalContentAlignment = LayoutAlignment.Fill;
    }
}
