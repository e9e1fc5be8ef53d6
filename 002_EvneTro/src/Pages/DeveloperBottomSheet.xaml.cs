/*
 * A DevExpress bottom sheet whose content is defined in its paired XAML.
 */
using EvneTro.Controls;
using EvneTro.Core.Models;
using EvneTro.PageModels;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;

namespace EvneTro.Pages;

public partial class DeveloperBottomSheet : BottomSheet
{
    public DeveloperBottomSheet()
    {
        // Named XAML elements stay unset until this runs.
        InitializeComponent();
    }
}
