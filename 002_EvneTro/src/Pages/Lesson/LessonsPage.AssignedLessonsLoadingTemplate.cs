/*
 * Builds the placeholder view shown while assigned lessons load: a heading above a shimmer whose
 * loading view is three white rounded cards in a fixed-height grid. LoadDataTemplate creates a new
 * view tree on every call and returns it as object, so views are never shared between calls.
 */
using EvneTro.Controls;
using EvneTro.I18n;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace EvneTro.Pages.Lesson
{
    public partial class LessonsPage : MainContentPage
    {
        private sealed partial class AssignedLessonsLoadingTemplate
        {
            internal object LoadDataTemplate()
            {
                var titleLabel = new Label
                {
                    Text = Texts.AssignedToMe,
                    Margin = new Thickness(16d, 20d, 0d, 20d)
                };
                // The H6 heading style is applied through an attached property rather than a Label
                // property.
                titleLabel.SetValue(Typography.TypographyStyleProperty, TypographyStyle.H6);

                var firstCard = new RoundRectangle
                {
                    Fill = Brush.White,
                    CornerRadius = new CornerRadius(8d)
                };
                // Each card needs its own row index; without these calls all three would overlap
                // in row 0.
                Grid.SetRow(firstCard, 0);

                var secondCard = new RoundRectangle
                {
                    Fill = Brush.White,
                    CornerRadius = new CornerRadius(8d)
                };
                Grid.SetRow(secondCard, 1);

                var thirdCard = new RoundRectangle
                {
                    Fill = Brush.White,
                    CornerRadius = new CornerRadius(8d)
                };
                Grid.SetRow(thirdCard, 2);

                // The rows and gaps total 3×124 + 2×16 = 404, the shimmer's HeightRequest, and the
                // 3-unit top and bottom padding adds to that.
                var placeholderGrid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(new GridLength(124d)),
                        new RowDefinition(new GridLength(124d)),
                        new RowDefinition(new GridLength(124d))),
                    RowSpacing = 16d,
                    Padding = new Thickness(16d, 3d)
                };
                placeholderGrid.Children.Add(firstCard);
                placeholderGrid.Children.Add(secondCard);
                placeholderGrid.Children.Add(thirdCard);

                // Start alignment keeps the shimmer at its requested height instead of stretching
                // to fill the stack.
                var shimmer = new DevExpress.Maui.Controls.ShimmerView
                {
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 404d
                };
                // The card grid becomes the shimmer's loading content.
                shimmer.SetValue(DevExpress.Maui.Controls.ShimmerView.LoadingViewProperty, placeholderGrid);

                var stack = new VerticalStackLayout();
                stack.Children.Add(titleLabel);
                stack.Children.Add(shimmer);
                return stack;
            }
        }
    }
}
