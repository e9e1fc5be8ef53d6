/*
 * Wraps a notification about a new comment on a journal entry. Its title and description fill
 * localized format strings with the comment author and the entry title. Opening it pushes the
 * journal entry page for that entry's id.
 */
using System.Threading.Tasks;
using IxtaTra.Client.Models.Notifications;
using EvneTro.Controls;
using EvneTro.I18n;
using EvneTro.PageModels;
using EvneTro.PageModels.Journal;
using Nalu;

namespace EvneTro.ViewModels.Notifications;

public class NewJournalCommentNotificationViewModel : NotificationViewModel
{
    public required JournalCommentNotification JournalComment { get; init; }

    public required JournalEntryNotification JournalEntry { get; init; }

    public string Title
    {
        get => string.Format(Texts.JournalCommentNotificationTitleFormat, JournalComment.Author);
    }

    public string Description
    {
        // Argument order matters: placeholder 0 receives the author and placeholder 1 the entry
        // title in the localized text.
        get => string.Format(Texts.JournalCommentNotificationDescriptionFormat, JournalComment.Author,
                             JournalEntry.Title);
    }

    public override Task OpenNotificationAsync(INavigationService navigationService)
    {
        var intent = new LoadEntryIntent(JournalEntry.Id);

        return navigationService.GoToAsync(Navigation.Relative().Push<JournalEntryPageModel>()
                                                     .WithIntent(intent));
    }
}
