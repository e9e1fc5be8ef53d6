/*
 * Backs the page shown after a lesson is finished. OnAppearingAsync copies the
 * LessonCompleteIntent into bindable properties and private fields, and the three commands read
 * those fields to navigate, so it must run before any command. The next-lesson command also asks
 * the messenger for the next lesson before it navigates.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Messages.LessonModule;
using EvneTro.Models.Journal;
using EvneTro.Models.Lesson;
using EvneTro.Models.ModuleLesson;
using EvneTro.Pages.Journal;
using MongoDB.Bson;
using Nalu;
using CommunityToolkit.Mvvm.Messaging;
using System.Globalization;

namespace EvneTro.PageModels.Lesson;

public sealed partial class LessonCompletePageModel : ObservableObject, IAppearingAware<LessonCompleteIntent>
{
    readonly INavigationService navigationService;
    readonly IMessenger messenger;
    ObjectId _lessonId;

    /// <summary>
    /// Setting LessonTitle also raises a change for LessonCompletedText, so the bound message
    /// refreshes with the title.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(LessonCompletedText))]
    string _lessonTitle = null!;

    [ObservableProperty]
    ObjectId? _moduleId;

    [ObservableProperty]
    string? _nextLessonTitle;

    [ObservableProperty]
    string? _nextLessonContentArea;

    ObjectId? _nextLessonId;
    ObjectId? _nextLessonStepId;
    bool _isNextLessonCompleted;

    public LessonCompletePageModel(INavigationService navigationService, IMessenger messenger)
    {
        this.navigationService = navigationService;
        this.messenger = messenger;
    }

    public string LessonCompletedText => string.Format(CultureInfo.InvariantCulture, I18n.Texts.LessonCompletedMessage, LessonTitle);

    [RelayCommand]
    async Task<bool> CreateNewJournalAsync()
        => await navigationService.GoToAsync(Navigation.Relative()
            .Push<JournalEntryPage>()
            .WithIntent(new NewEntryFromLessonIntent(_lessonId, LessonTitle)));

    [RelayCommand]
    Task<bool> BackToLessonsAsync() => navigationService.GoToAsync(Navigation.Relative().Pop());

    [RelayCommand]
    async Task GoToNextLessonInModuleAsync()
    {
        var nextLesson = messenger.Send(new NextLessonRequestMessage()).Response;
        // Requires that the intent carried a NextLesson; otherwise _nextLessonId is null and Value
        // throws.
        var lessonIntent = new LessonIntent(_nextLessonId!.Value, _nextLessonStepId, _isNextLessonCompleted, nextLesson);
        // Pop followed by Push replaces this page with the lesson page, so going back skips the
        // completion screen.
        await navigationService.GoToAsync(Navigation.Relative().Pop().Push<LessonPageModel>().WithIntent(lessonIntent));
    }

    public ValueTask OnAppearingAsync(LessonCompleteIntent intent)
    {
        ModuleId = intent.ModuleId;
        NextLessonTitle = intent.NextLesson?.Title;
        NextLessonContentArea = intent.NextLesson?.ContentArea;
        LessonTitle = intent.LessonTitle;

        _lessonId = intent.LessonId;
        _nextLessonId = intent.NextLesson?.LessonId;
        _nextLessonStepId = intent.NextLesson?.CurrentStepId;
        // With no next lesson, every next-lesson field is null, and the completed flag falls back
        // to false.
        _isNextLessonCompleted = intent.NextLesson?.IsCompleted ?? false;

        return ValueTask.CompletedTask;
    }
}
