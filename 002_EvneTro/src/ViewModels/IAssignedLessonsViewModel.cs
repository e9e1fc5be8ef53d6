/*
 * View model contract for assigned lessons: it splits lessons into pending, to-do and completed
 * position-aware collections, tracks loading and initialization, and refreshes through a command
 * or a direct call. It also opens lessons through ILessonOpener and accepts self-assigned lessons.
 */
using CommunityToolkit.Mvvm.Collections;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Models;
using EvneTro.Models.Lesson;
using EvneTro.Popups;
using EvneTro.PageModels.Popups;
using EvneTro.Services;
using EvneTro.States;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using MongoDB.Bson;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace EvneTro.ViewModels;

public interface IAssignedLessonsViewModel : ILessonsViewModel, ILessonOpener<LessonViewModel>
{
    bool IsInitialized { get; }

    /// <summary>
    /// Callers can set IsLoading from outside, unlike the other state flags.
    /// </summary>
    bool IsLoading { get; set; }

    bool NoPendingLessons { get; }

    PositionAwareObservableCollection<LessonViewModel> PendingLessons { get; }

    PositionAwareObservableCollection<LessonViewModel> TodoLessons { get; }

    PositionAwareObservableCollection<LessonViewModel> CompletedLessons { get; }

    IAsyncRelayCommand RefreshLessonsCommand { get; }

    Task InitializeAsync();

    void Clear();

    Task RefreshLessonsAsync();

    void SelfAssignLesson(SelfAssignedLessonPayload payload);
}
