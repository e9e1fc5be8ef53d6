/*
 * Builds the page's visual components, optionally handing a page model to the base constructor,
 * and moves focus to the search field when its cancel handler fires.
 */
using CommunityToolkit.Mvvm.Input;
using EvneTro.Controls;
using EvneTro.I18n;
using EvneTro.Models.Lesson;
using EvneTro.PageModels;
using DevExpress.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace EvneTro.Pages.Lesson
{
	public partial class LessonsPage
	{
		public LessonsPage(LessonsPageModel model)
			: base(model)
		{
			InitializeComponent();
		}

		public LessonsPage()
		{
			InitializeComponent();
		}

		private void CancelSearch_OnClicked(object? sender, EventArgs e)
		{
			// Only focus moves here; the handler itself leaves the search text unchanged.
			SearchTextEdit.Focus();
		}
	}
}
