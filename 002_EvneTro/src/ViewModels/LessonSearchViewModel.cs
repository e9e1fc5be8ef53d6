/*
 * Shows lesson search results a page at a time. SearchLessonsAsync gets every match from the
 * lesson service at once and stores them. DoLoadMore then copies the next
 * LessonSearchConfig.PageSize of them into SearchLessonResults, and LoadMore does the same for
 * later pages. _currentOffset records how many have been copied. CanLoadMore and
 * IsEmptySearchResults depend on that offset and on the busy flags, so those flags also announce
 * them. Progress messages and self-assignment update lessons that are already shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.Constants;
using EvneTro.Messages.Lesson;
using EvneTro.Models.Lesson;
using EvneTro.Services;
using MongoDB.Bson;
using Nalu;

namespace EvneTro.ViewModels;

public sealed partial class LessonSearchViewModel : LessonsViewModelBase, ILessonSearchViewModel, IRecipient<LessonProgressMessage>
{
    private readonly ILessonService _lessonService;
    /// <summary>
    /// Counts the stored results already copied into SearchLessonResults; it never exceeds the
    /// number of stored results.
    /// </summary>
    private int _currentOffset;

    public PositionAwareObservableCollection<LessonViewModel> SearchLessonResults { get; init; } = [];

    [ObservableProperty]
    private string _searchTerm = "";

    [ObservableProperty]
    private bool _isSearchEnabled;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanLoadMore))]
    [NotifyPropertyChangedFor(nameof(IsEmptySearchResults))]
    private bool _isSearchInProgress;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsEmptySearchResults))]
    private bool _isNewSearch;

    /// <summary>
    /// _currentOffset is not observable. This value is re-announced when IsSearchInProgress
    /// changes and by Reset.
    /// </summary>
    public bool CanLoadMore => !IsSearchInProgress && _currentOffset < _rawLessons.Count;
    /// <summary>
    /// Stays false before the first search and while a search runs, so the empty label appears only
    /// after a search has finished with no results.
    /// </summary>
    public bool IsEmptySearchResults => SearchLessonResults.Count == 0 && !IsNewSearch && !IsSearchInProgress;

    public LessonSearchViewModel
        (
            INavigationService navigationService,
            ILessonService lessonService,
            IMessenger messenger
        ) : base(navigationService)
    {
        _lessonService = lessonService;
        messenger.Register<LessonProgressMessage, LessonProgressMessageUnit>(this, default);
    }

    [RelayCommand]
    public void FocusSearch()
    {
        // Repeated focus does nothing, so IsNewSearch is set only when search mode is entered.
        if (IsSearchEnabled)
        {
            return;
        }

        IsSearchEnabled = true;
        IsNewSearch = true;
    }

    [RelayCommand]
    public void CancelSearch()
    {
        IsSearchEnabled = false;
        IsSearchInProgress = false;
        SearchTerm = string.Empty;

        Reset();
    }

    [RelayCommand]
    public async Task SearchLessonsAsync()
    {
        try
        {
            // Reset runs before the guard, so submitting a blank term still clears the previous
            // results.
            Reset();

            if (IsSearchInProgress || string.IsNullOrWhiteSpace(SearchTerm))
            {
                return;
            }

            IsSearchInProgress = true; // Disables the button until the search results are calculated
            IsNewSearch = false;
            _currentOffset = 0;

            List<LessonViewModel> results = await _lessonService.SearchLessonsAsync(SearchTerm);

            // The full result set is kept, and only the first page is shown straight away.
            _rawLessons = results.ToList();

            DoLoadMore();
        }
        finally
        {
            IsSearchInProgress = false;

            // Making sure the empty search results label disappears after clearing the search term.
            OnPropertyChanged(nameof(IsEmptySearchResults));
        }
    }

    [RelayCommand]
    public void LoadMore()
    {
        try
        {
            // Setting the busy flag and then clearing it makes CanLoadMore announce itself twice,
            // the second time with the new offset.
            IsSearchInProgress = true;
            DoLoadMore();
        }
        finally
        {
            IsSearchInProgress = false;
        }
    }

    private void DoLoadMore()
    {
        // If PageSize were 20 and there were 45 results, the offset would go from 0 to 20, 40 and
        // 45, and CanLoadMore would then be false.
        List<LessonViewModel> results = _rawLessons.Skip(_currentOffset).Take(LessonSearchConfig.PageSize).ToList();

        foreach (LessonViewModel lesson in results)
        {
            SearchLessonResults.Add(lesson);
        }

        _currentOffset += results.Count;
        // The collection object stays the same, so this notification is raised explicitly for the
        // UI.
        OnPropertyChanged(nameof(SearchLessonResults));
    }

    private void Reset()
    {
        SearchLessonResults.Clear();
        _rawLessons.Clear();
        _currentOffset = 0;
        OnPropertyChanged(nameof(CanLoadMore));
    }

    public void Receive(LessonProgressMessage message)
    {
        LessonProgress lessonProgress = message.Value;
        // Only lessons already shown are found; matches that have not been paged in keep their old
        // values. Shown items are the same objects as the stored results, so those are updated
        // too.
        LessonViewModel? foundResult = SearchLessonResults.FirstOrDefault(x => x.Id == lessonProgress.LessonId);

        if (foundResult is not null)
        {
            foundResult.CurrentStepId = lessonProgress.CurrentStepId;
            foundResult.CompletionPercentage = lessonProgress.CompletionPercentage;
            foundResult.FirstCompletedDate = !lessonProgress.HasNeverBeenCompleted
                ? lessonProgress.UpdateDate
                : null;
        }
    }

    public void SelfAssignLesson(ObjectId originalId, ObjectId duplicatedId, ObjectId? rootContentId)
    {
        LessonViewModel? lesson = SearchLessonResults.FirstOrDefault(x => x.Id == originalId);

        if (lesson is not null)
        {
            // Later progress messages match lessons by Id, so the shown item takes the duplicated
            // Id to keep receiving them.
            lesson.Id = duplicatedId;
            lesson.IsAssigned = true;
            lesson.IsSelfAssigned = true;
            lesson.RootContentId = rootContentId;
        }
    }
}
