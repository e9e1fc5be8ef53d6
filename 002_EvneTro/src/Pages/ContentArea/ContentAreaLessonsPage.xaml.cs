/*
 * Shows a XAML page whose bindings read from the page model passed into its constructor.
 */
using EvneTro.PageModels;

namespace EvneTro.Pages.ContentArea;

public partial class ContentAreaLessonsPage : ContentPage
{
    public ContentAreaLessonsPage(ContentAreaLessonsPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
