/*
 * Code-behind page that loads its XAML layout, then binds it to the page model passed in.
 */
using EvneTro.Controls;
using EvneTro.PageModels.Login;
using Microsoft.Extensions.DependencyInjection;

namespace EvneTro.Pages;

public partial class ExpiredSessionPage : ContentPage
{
    public ExpiredSessionPage(ExpiredSessionPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
