/*
 * Gives the partial class a parameterless constructor whose only work is to set up the component's
 * declared content.
 */
using System.Text.Json.Serialization;
using System.Runtime.CompilerServices;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using EvneTro.Constants;
using EvneTro.Controls;
using EvneTro.I18n;

namespace EvneTro.Pages.Lesson.Templates
{
    public partial class BrowseTabContentAreasTemplate
    {
        public BrowseTabContentAreasTemplate()
        {
           // Must run before any named element is used, because InitializeComponent is where MAUI
           // assigns those fields.
           InitializeComponent();
        }
    }
}
