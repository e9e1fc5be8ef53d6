using CommunityToolkit.Mvvm.Collections;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Models;
using EvneTro.Popups;
using EvneTro.Services;
using Microsoft.Extensions.Logging;

namespace EvneTro.Pages.Lesson.Views;

/// <summary>
/// Binding surface for the lesson assignment popup.
/// </summary>
public interface ILessonAssignmentPopupData
{
    /// <summary>
    /// Settable so the view can close the popup by binding, not only by command.
    /// </summary>
    public bool IsAssignmentPopupOpen { get; set; }

    /// <summary>
    /// IsNotPendingLessonAssignment and IsPendingLessonAssignment are exposed separately for
    /// bindings that cannot negate a value.
    /// </summary>
    public bool IsNotPendingLessonAssignment { get; }
    public ITitleDescription SelectedLesson { get; }
    public IAsyncRelayCommand GoToLessonCommand { get; }

    public IRelayCommand CloseAssignmentPopupCommand { get; }
    public bool IsPendingLessonAssignment { get; }
}
