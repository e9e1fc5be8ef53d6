using EvneTro.Controls;
using EvneTro.Core.Constants;
using EvneTro.Extensions;
using EvneTro.Pages.Consts;
using EvneTro.ViewModels.Lessons;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Text;

namespace EvneTro.Pages.Lesson;

[QueryProperty(nameof(LessonUid), "uid")]
public partial class LessonsPage : MainContentPage
{
    public LessonsPage()
    {
        InitializeComponent();
        // The view model is set after InitializeComponent, so XAML bindings resolve against
        // LessonsViewModel.
        BindingContext = new LessonsViewModel();
    }

    /// <summary>
    /// The placeholder is three white 8-unit rounded cards. The rows give 3 × 124 + 2 × 16 spacing
    /// = 404, which matches HeightRequest.
    /// </summary>
    protected override View CreateLoadingContentViewShim()
    {
        return new DevExpress.Maui.Controls.ShimmerView
        {
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(0d, 16d),
            HeightRequest = 404,

            LoadingView = new Grid
            {
                Children =
                {
                    InRow(new RoundRectangle
                    {
                        Fill = Brush.White,
                        CornerRadius = new CornerRadius(8d)
                    }, 0),
                    
                    InRow(new RoundRectangle
                    {
                        Fill = Brush.White,
                        CornerRadius = new CornerRadius(8d)
                    }, 1),

                    InRow(new RoundRectangle
                    {
                        Fill = Brush.White,
                        CornerRadius = new CornerRadius(8d)
                    }, 2)
                },

                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(new GridLength(124d)),
                    new RowDefinition(new GridLength(124d)),
                    new RowDefinition(new GridLength(124d))
                    ),

                Padding = new Thickness(16d, 3d),
                RowSpacing = 16d
            }
        };
    }

    /// <summary>
    /// Sets the attached Grid.Row and returns the same view, so it fits inside the Children
    /// initializer.
    /// </summary>
    private static View InRow(View view, int row)
    {
        Grid.SetRow(view, row);
        return view;
    }
}
