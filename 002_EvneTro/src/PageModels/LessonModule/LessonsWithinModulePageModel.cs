/*
 * Page model for the list of lessons in one module. On appearing it loads the module's lessons and
 * builds the count text. Opening a lesson records its position and passes the following lesson
 * along, so later NextLessonRequestMessage requests can walk the list one lesson at a time.
 * Progress messages update the listed lesson's step and completion in place. Dispose removes the
 * messenger registrations made in the constructor.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.I18n;
using EvneTro.Messages.LessonModule;
using EvneTro.Models.ModuleLesson;
using EvneTro.Services;
using EvneTro.ViewModels.LessonModule;
using Nalu;

namespace EvneTro.PageModels.LessonModule;

public sealed partial class LessonsWithinModulePageModel : ObservableObject,
    IAppearingAware<LessonsWithinModuleIntent>,
    IRecipient<NextLessonRequestMessage>,
    IRecipient<LessonModuleProgressMessage>,
    IDisposable
{
    private readonly INavigationService _navigationService;
    private readonly ILessonModuleService _lessonModuleService;
    private readonly IMessenger _messenger;

    /// <summary>
    /// Position of the lesson opened last; -1 until one is opened from this page.
    /// </summary>
    private int _openedLessonIndex = -1;

    [ObservableProperty] private string _title = string.Empty;
    [ObservableProperty] private string _moduleText = string.Empty;
    [ObservableProperty] private bool _isLoading = true;
    [ObservableProperty] private IReadOnlyList<LessonWithinModuleViewModel> _lessons = [];

    public LessonsWithinModulePageModel(INavigationService navigationService, ILessonModuleService lessonModuleService,
        IMessenger messenger)
    {
        _navigationService = navigationService;
        _lessonModuleService = lessonModuleService;
        _messenger = messenger;
        _messenger.Register<NextLessonRequestMessage>(this);
        // Progress messages arrive only on the default token of LessonModuleProgressMessageUnit,
        // so senders must use that same token.
        _messenger.Register<LessonModuleProgressMessage, LessonModuleProgressMessageUnit>(this, default);
    }

    public async ValueTask OnAppearingAsync(LessonsWithinModuleIntent intent)
    {
        IsLoading = true;
        Title = intent.Title;
        Lessons = await _lessonModuleService.LoadLessonsWithinModuleAsync(intent.ModuleId);
        // The singular format applies only to exactly one lesson; zero lessons also use the plural
        // format.
        var format = Lessons.Count == 1 ? Texts.ContainedLessonFormat : Texts.ContainedLessonsFormat;
        ModuleText = string.Format(CultureInfo.InvariantCulture, format, Lessons.Count);
        IsLoading = false;
    }

    /// <summary>
    /// The lesson page gets the lesson after this one, so its complete page can offer it.
    /// </summary>
    [RelayCommand]
    private Task<bool> GoToLessonAsync(LessonWithinModuleViewModel lesson)
    {
        // IndexOf searches a copy of the list using the lessons' default equality. A lesson that
        // is not found gives -1, so the next lesson worked out from position 0 is the first one,
        // and later requests are ignored.
        _openedLessonIndex = Lessons.ToList().IndexOf(lesson);
        var intent = new LessonIntent(lesson.Id, lesson.CurrentStepId, lesson.IsCompleted,
            GetNextModuleLesson(_openedLessonIndex + 1));

        return _navigationService.GoToAsync(Navigation.Relative().Push<LessonPageModel>().WithIntent(intent));
    }

    /// <summary>
    /// Sent when the complete page opens the next lesson: that one becomes the opened lesson and the
    /// reply is the one after it. Pages that opened no lesson stay silent.
    /// </summary>
    public void Receive(NextLessonRequestMessage message)
    {
        // A page that opened no lesson, or a request another recipient already answered, is left
        // alone, because a second Reply on a request message throws.
        if (_openedLessonIndex < 0 || message.HasReceivedResponse)
        {
            return;
        }

        // The position advances first so it stays on the lesson now open. With lessons 0 to 3 and
        // lesson 1 open, a request moves to 2 and replies with lesson 3. From lesson 3 the reply
        // is null.
        _openedLessonIndex++;
        message.Reply(GetNextModuleLesson(_openedLessonIndex + 1));
    }

    public void Receive(LessonModuleProgressMessage message)
    {
        var progress = message.Value;
        // Progress for a lesson that is not on this page is ignored.
        if (Lessons.FirstOrDefault(lesson => lesson.Id == progress.LessonId) is not { } lesson)
        {
            return;
        }

        lesson.CurrentStepId = progress.CurrentStepId;
        // Only completion is mirrored, so progress never lowers the percentage here.
        if (progress.IsCompleted)
        {
            lesson.CompletionPercentage = 100;
        }
    }

    private NextModuleLesson? GetNextModuleLesson(int index)
    {
        // Out-of-range positions, including one past the last lesson, give null, which marks the
        // end of the module.
        if (index < 0 || index >= Lessons.Count)
        {
            return null;
        }

        var lesson = Lessons[index];
        return new NextModuleLesson
        {
            LessonId = lesson.Id,
            Title = lesson.Title,
            ContentArea = lesson.ContentArea,
            CurrentStepId = lesson.CurrentStepId,
            IsCompleted = lesson.IsCompleted
        };
    }

    public void Dispose() => _messenger.UnregisterAll(this);
}
