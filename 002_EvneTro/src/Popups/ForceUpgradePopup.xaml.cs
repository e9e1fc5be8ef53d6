/*
 * DevExpress popup whose layout and bindings live entirely in its paired XAML markup.
 */
using CommunityToolkit.Mvvm.Input;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;
using EvneTro.Controls;
using EvneTro.I18n;
using EvneTro.ViewModels;
using Microsoft.Maui.Controls.Shapes;

namespace EvneTro.Popups;

public partial class ForceUpgradePopup : DXPopup
{
    public ForceUpgradePopup()
    {
        // Builds the XAML-declared content; named elements stay null until this runs.
        InitializeComponent();
    }
}
