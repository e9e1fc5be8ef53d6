using EvneTro.Controls;
using EvneTro.PageModels;
using DevExpress.Maui.Gauges;
using Microsoft.Maui.Layouts;

namespace EvneTro.Pages;

#pragma warning disable CS9193 // Argument should be a variable because it is passed to a 'ref readonly' parameter
/// <summary>
/// Used during startup to show a loading indicator until the initialization completes.
/// </summary>
public partial class InitializationPage : ContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="InitializationPage"/> class.
    /// </summary>
    /// <param name="model">The page model to use for the page</param>
    public InitializationPage(InitializationPageModel model)
    {
        // Builds the logo and loading indicator from XAML; the page stays visible until startup
        // completes and something navigates away from it.
        InitializeComponent();

        // The XAML compiles its bindings against InitializationPageModel, so any bindings it holds
        // are re-evaluated here once the model is assigned.
        BindingContext = model;
    }
}
#pragma warning restore CS9193 // Argument should be a variable because it is passed to a 'ref readonly' parameter
