/*
 * Another DXPopup subclass with no logic of its own; the XAML defines everything shown.
 */
using CommunityToolkit.Mvvm.Input;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;
using EvneTro.Controls;
using EvneTro.I18n;
using EvneTro.ViewModels;
using Microsoft.Maui.Controls.Shapes;

namespace EvneTro.Popups;

public partial class NewAppVersionPopup : DXPopup
{
    public NewAppVersionPopup()
    {
        // Loads the markup tree, so it must precede any access to named children.
        InitializeComponent();
    }
}
