/*
 * Wraps a lesson-assignment notification, showing its area and lesson title. Opening it pushes the
 * lesson page with an intent built from the lesson id.
 */
using System.Threading.Tasks;
using IxtaTra.Client.Models.Notifications;
using EvneTro.Controls;
using EvneTro.Models.Lesson;
using EvneTro.PageModels;
using Nalu;

namespace EvneTro.ViewModels.Notifications;

public class LessonAssignedNotificationViewModel : NotificationViewModel
{
    public required LessonNotification Lesson { get; init; }

    public string Description
    {
        // For example, area "Safety" and lesson "Fire" give "Safety : Fire".
        get => $"{Lesson.AreaTitle} : {Lesson.LessonTitle}";
    }

    public override Task OpenNotificationAsync(INavigationService navigationService)
    {
        var intent = new LessonIntent(Lesson.LessonId);

        return navigationService.GoToAsync(Navigation.Relative().Push<LessonPageModel>()
                                                     .WithIntent(intent));
    }
}
