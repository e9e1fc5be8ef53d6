/*
 * Page code-behind that builds its XAML-defined layout, then binds it to the page model passed
 * into the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using EvneTro.PageModels.UserProfile;

namespace EvneTro.Pages.UserProfile;

[ExcludeFromCodeCoverage]
public partial class SetupPasswordPage : ContentPage
{
    public SetupPasswordPage(SetupPasswordPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
