/*
 * Wraps a module-assignment notification that shows only the lesson title. Opening it pushes the
 * lessons-within-module page.
 */
using System.Threading.Tasks;
using IxtaTra.Client.Models.Notifications;
using EvneTro.Controls;
using EvneTro.Models.ModuleLesson;
using EvneTro.PageModels;
using EvneTro.PageModels.LessonModule;
using Nalu;

namespace EvneTro.ViewModels.Notifications;

public class ModuleAssignedNotificationViewModel : NotificationViewModel
{
    public required LessonNotification Lesson { get; init; }

    public string Description
    {
        get => Lesson.LessonTitle;
    }

    public override Task OpenNotificationAsync(INavigationService navigationService)
    {
        // Both intent arguments come from the LessonNotification payload, its LessonId and
        // LessonTitle, so the pushed page receives the same id and heading the list shows.
        var intent = new LessonsWithinModuleIntent(Lesson.LessonId, Lesson.LessonTitle);

        return navigationService.GoToAsync(Navigation.Relative().Push<LessonsWithinModulePageModel>()
                                                     .WithIntent(intent));
    }
}
