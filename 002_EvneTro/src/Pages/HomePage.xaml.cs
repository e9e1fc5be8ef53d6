/*
 * Home page whose constructor receives its page model and makes it the binding context for the
 * page's XAML.
 */
using EvneTro.Controls;
using EvneTro.PageModels;

namespace EvneTro.Pages;

public partial class HomePage : MainContentPage
{
#pragma warning disable S2583 // Conditionally executed code should be reachable
    public HomePage(HomePageModel model)
    {
        // Set before InitializeComponent, so the XAML bindings find the model as soon as they are
        // created.
        BindingContext = model;
        InitializeComponent();
    }
#pragma warning restore S2583 // Conditionally executed code should be reachable
}
