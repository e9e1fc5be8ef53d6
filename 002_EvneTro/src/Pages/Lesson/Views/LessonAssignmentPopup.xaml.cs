/*
 * Declares a DevExpress popup whose code-behind only loads its XAML, and the bindable interface
 * exposing the selected lesson, open state, pending flag, and navigate or close commands.
 */
using System.ComponentModel;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Constants;
using EvneTro.I18n;
using EvneTro.Models;

namespace EvneTro.Pages.Lesson.Views;

public partial class LessonAssignmentPopup : DevExpress.Maui.Controls.DXPopup
{
	public LessonAssignmentPopup()
	{
		InitializeComponent();
	}
}

public interface ILessonAssignmentPopupData : INotifyPropertyChanged
{
	ITitleDescription? SelectedLesson { get; }
	bool IsAssignmentPopupOpen { get; set; }
	bool IsPendingLessonAssignment { get; }
	/// <summary>
	/// Default member computed as the negation of the pending flag, so implementers need not supply
	/// it.
	/// </summary>
	bool IsNotPendingLessonAssignment => !IsPendingLessonAssignment;
	IAsyncRelayCommand GoToLessonCommand { get; }
	IRelayCommand CloseAssignmentPopupCommand { get; }
}
