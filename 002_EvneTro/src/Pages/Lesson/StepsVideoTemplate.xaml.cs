/*
 * Defines a .NET MAUI DataTemplate whose content InitializeComponent loads from its paired XAML.
 */
using Microsoft.Maui.Controls.Xaml;

namespace EvneTro.Pages.Lesson;

public partial class StepVideoTemplate : DataTemplate
{
    public StepVideoTemplate()
    {
        InitializeComponent();
    }
}
