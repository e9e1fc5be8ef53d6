using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Primitives;
using LayoutAlignment = Microsoft.Maui.Primitives.LayoutAlignment;

namespace Microsoft.Maui.Layouts;

public static class CrLayoutExtensions
{
    /// <summary>
    /// PATCHED VERSION OF Maui's extension, which adds handling for HorizontalLayoutAlignment=Fill when the given size is negative.
    /// Places and sizes a UI control according to the specified bounding rectangle.
    /// A .NET MAUI implementor calls <c>Arrange</c> from a layout manager's <c>ArrangeChildren</c> override. Calling <c>Arrange</c> will trigger a platform <c>PlatformArrange</c> call.
    /// </summary>
    /// <param name="view">The view to arrange.</param>
    /// <param name="bounds">A rectangle that represents the suggested location and size of the view.</param>
    /// <returns>The size that the view should be sized to within the provided bounds. This value can be different from the provided <paramref name="bounds"/>. This can allow for alignment of the view within the provided <paramref name="bounds"/>.</returns>
    /// <remarks>
    /// This method will take into account <paramref name="Width"/>, <paramref name="Height"/>, <paramref name="MinimumWidth"/>, <paramref name="MinimumHeight"/>, <paramref name="MaximumWidth"/>, <paramref name="MaximumHeight"/>, <paramref name="HorizontalOptions"/>, <paramref name="VerticalOptions"/> and <paramref name="Margin"/> to determine the size and alignment of the view within the provided bounds.
    /// </remarks>
    public static Size PatchedArrange(this IView view, Rect bounds)
    {
        // Uses the view's own alignments. The handler can be null for a view that is not attached,
        // and then only Frame is updated.
        var frame = view.ComputeFrame(bounds, view.HorizontalLayoutAlignment, view.VerticalLayoutAlignment);

        view.Frame = frame;
        view.Handler?.PlatformArrange(frame);

        return frame.Size;
    }

    /// <summary>
    /// NaN marks a Width or Height that was never set.
    /// </summary>
    private static bool IsExplicitSet(this double value) => !double.IsNaN(value);

    public static LayoutAlignment ToLayoutAlignmentPrimitive(this LayoutOptions layoutOptions) =>
        layoutOptions.Alignment switch
        {
            Controls.LayoutAlignment.Start => Primitives.LayoutAlignment.Start,
            Controls.LayoutAlignment.Center => Primitives.LayoutAlignment.Center,
            Controls.LayoutAlignment.End => Primitives.LayoutAlignment.End,
            Controls.LayoutAlignment.Fill => Primitives.LayoutAlignment.Fill,
            _ => Primitives.LayoutAlignment.Start
        };

    public static Rect ComputeFrame(
        this IView view,
        Rect bounds,
        LayoutAlignment horizontalAlignment,
        LayoutAlignment verticalAlignment)
    {
        // Margin is removed after the base size is chosen, clamped at zero. For example, bounds
        // 300 with margins 10+10 give 280, while bounds 15 give 0 rather than a negative width.
        var margin = view.Margin;
        var viewWidth = view.DesiredSize.Width;
        if (!view.Width.IsExplicitSet())
        {
            if (view.HorizontalLayoutAlignment == LayoutAlignment.Fill)
            {
                // Fill with no explicit width takes the bounds width capped by MaximumWidth:
                // bounds 300 and max 200 give 200.
                viewWidth = Math.Min(bounds.Width, view.MaximumWidth);
            }
            else
            {
                viewWidth = Math.Min(bounds.Width, view.DesiredSize.Width);
            }
        }

        // NOTE: this special case allows a Fill default to grow and consume the entire layout, but an explicit setting will be constrained to the layout.
        viewWidth = Math.Max(0, viewWidth - margin.HorizontalThickness);

        var viewHeight = view.DesiredSize.Height;
        if (!view.Height.IsExplicitSet())
        {
            if (view.VerticalLayoutAlignment == LayoutAlignment.Fill)
            {
                viewHeight = Math.Min(bounds.Height, view.MaximumHeight);
            }
            else
            {
                viewHeight = Math.Min(bounds.Height, view.DesiredSize.Height);
            }
        }

        // NOTE: this special case allows a Fill default to grow and consume the entire layout, but an explicit setting will be constrained to the layout.
        viewHeight = Math.Max(0, viewHeight - margin.VerticalThickness);

        // Position is worked out separately by the align helpers, from their own desired size, not
        // from viewWidth and viewHeight.
        var frameX = AlignHorizontal(view, bounds, margin, horizontalAlignment);
        var frameY = AlignVertical(view, bounds, margin, verticalAlignment);

        return new Rect(frameX, frameY, viewWidth, viewHeight);
    }

    static double AlignHorizontal(IView view, Rect bounds, Thickness margin, LayoutAlignment alignment)
    {
        var desiredWidth = view.DesiredSize.Width;
        var isWidthExplicitlySet = view.Width.IsExplicitSet();
        // expand the view to fill the entire bounds but only if maximum width is explicitly set or width is explicitly set
        if (alignment == LayoutAlignment.Fill && (isWidthExplicitlySet || !double.IsInfinity(view.MaximumWidth)))
        {
            // Fill with an explicit width or a finite maximum is placed as centred. For example,
            // bounds 300 and max 200 put x at X + start margin + 50.
            alignment = LayoutAlignment.Center;
            desiredWidth = isWidthExplicitlySet ? desiredWidth : Math.Min(bounds.Width, view.MaximumWidth);
        }
        else if (!isWidthExplicitlySet)
        {
            // Outside that case, an unset width is capped at the bounds width. With Fill and an
            // infinite maximum, alignment stays Fill and x lands at the start.
            desiredWidth = Math.Min(bounds.Width, view.DesiredSize.Width);
        }

        // In a right-to-left layout the start margin is the right one.
        return view.FlowDirection == FlowDirection.RightToLeft
            ? AlignHorizontal(bounds.X, margin.Right, margin.Left, bounds.Width, desiredWidth, alignment)
            : AlignHorizontal(bounds.X, margin.Left, margin.Right, bounds.Width, desiredWidth, alignment);
    }

    static double AlignHorizontal(double startX, double startMargin, double endMargin, double boundsWidth, double desiredWidth, LayoutAlignment horizontalLayoutAlignment)
    {
        // Start and Fill sit at the start margin. Center and End shift by the leftover space,
        // which goes negative when the desired size exceeds the bounds.
        var x = startX + startMargin;

        switch (horizontalLayoutAlignment)
        {
            case LayoutAlignment.Center:
                // Bounds 300 and desired 200 shift x by 50.
                x += ((boundsWidth - desiredWidth) / 2.0);
                break;
            case LayoutAlignment.End:
                x += boundsWidth - desiredWidth;
                break;
        }

        return x;
    }

    static double AlignVertical(IView view, Rect bounds, Thickness margin, LayoutAlignment alignment)
    {
        var desiredHeight = view.DesiredSize.Height;
        var isHeightExplicitlySet = view.Height.IsExplicitSet();
        // expand the view to fill the entire bounds but only if maximum height is explicitly set or height is explicitly set
        if (alignment == LayoutAlignment.Fill && (isHeightExplicitlySet || !double.IsInfinity(view.MaximumHeight)))
        {
            alignment = LayoutAlignment.Center;
            desiredHeight = isHeightExplicitlySet ? desiredHeight : Math.Min(bounds.Height, view.MaximumHeight);
        }
        else if (!isHeightExplicitlySet)
        {
            desiredHeight = Math.Min(bounds.Height, view.DesiredSize.Height);
        }

        // The vertical axis ignores flow direction, so the top margin always leads.
        var y = bounds.Y + margin.Top;

        switch (alignment)
        {
            case LayoutAlignment.Center:
                y += ((bounds.Height - desiredHeight) / 2.0);
                break;
            case LayoutAlignment.End:
                y += bounds.Height - desiredHeight;
                break;
        }

        return y;
    }
}
