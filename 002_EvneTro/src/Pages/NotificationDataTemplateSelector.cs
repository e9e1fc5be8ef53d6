/*
 * Chooses how each notification in a list is drawn, based on the runtime type of its view model.
 * The selector creates its three notification templates once, as fields, and reuses them for every
 * item it sees. Any other item gets a blank fallback view.
 */
using EvneTro.ViewModels.Notifications;

namespace EvneTro.Pages;

public class NotificationDataTemplateSelector : DataTemplateSelector
{
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // Each type pattern is tried in order. A null item matches no type pattern, so it falls
        // through to the discard arm and gets the blank template.
        return item switch
        {
            NewJournalCommentNotificationViewModel
                => _newJournalCommentNotificationTemplate,
            LessonAssignedNotificationViewModel
                => _lessonAssignedNotificationTemplate,
            ModuleAssignedNotificationViewModel
                => _moduleAssignedNotificationTemplate,
            _ => _emptyTemplate
        };
    }

    /// <summary>
    /// The fallback template creates a new empty ViewBase each time it is used.
    /// </summary>
    private readonly DataTemplate _emptyTemplate = new(() => new Controls.ViewBase());
    private readonly DataTemplate _newJournalCommentNotificationTemplate = new NewJournalCommentNotificationTemplate();
    private readonly DataTemplate _lessonAssignedNotificationTemplate = new LessonAssignedNotificationTemplate();
    private readonly DataTemplate _moduleAssignedNotificationTemplate = new ModuleAssignedNotificationTemplate();
}
