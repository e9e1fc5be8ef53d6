/*
 * Defines a .NET MAUI DataTemplate whose content is loaded from its paired XAML markup.
 */
using Microsoft.Maui.Controls.Xaml;

namespace EvneTro.Pages.Lesson;

public partial class StepsTextTemplate : DataTemplate
{
	public StepsTextTemplate()
	{
		InitializeComponent();
	}
}
