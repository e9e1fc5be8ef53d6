/*
 * View model contract for lesson search: a bindable search term, state flags, a result collection,
 * and commands to search, load more, focus and cancel. It can also open a lesson and record a
 * self-assigned lesson.
 */
using CommunityToolkit.Mvvm.Collections;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Models;
using MongoDB.Bson;

namespace EvneTro.ViewModels;

public interface ILessonSearchViewModel : ILessonsViewModel, ILessonOpener<LessonViewModel>
{
    bool IsSearchEnabled { get; }

    bool IsSearchInProgress { get; }

    bool IsNewSearch { get; }

    bool IsEmptySearchResults { get; }

    bool CanLoadMore { get; }

    string SearchTerm { get; set; }

    void SelfAssignLesson(ObjectId originalId, ObjectId duplicatedId, ObjectId? rootContentId);

    PositionAwareObservableCollection<LessonViewModel> SearchLessonResults { get; }

    IAsyncRelayCommand SearchLessonsCommand { get; }

    IRelayCommand LoadMoreCommand { get; }

    IRelayCommand FocusSearchCommand { get; }

    IRelayCommand CancelSearchCommand { get; }
}
