/*
 * Tests the journal through its page models against Store: the list and pull-to-refresh, entries
 * saved from blank, suggestion, check-in and lesson starts, media picking, upload and gallery,
 * deleting entries and media, sharing, comments, offline queueing and conflicts between local and
 * remote copies. Almost every test starts with OpenJournalAsync, which logs in, opens the journal
 * tab and waits for the user's two entries. OpenEntryAsync runs a command that opens an entry and
 * waits until its model has finished loading, and LeaveAsync pops back to an expected page.
 * Network loss is set through Device.Connectivity, and Pending reads the deferred-procedure queue
 * so tests can wait for queued calls to drain. UntilAsync polls a value until it is neither null
 * nor false.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.CollectionView;
using DevExpress.Maui.Controls;
using EvneTro.Data;
using EvneTro.Data.Files;
using EvneTro.I18n;
using EvneTro.Messages;
using EvneTro.PageModels;
using EvneTro.PageModels.Journal;
using EvneTro.Pages.Journal;
using EvneTro.Services;
using EvneTro.States;
using EvneTro.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Networking;
using MongoDB.Bson;
using Nalu;
using SkiaSharp;
using StandIn;

namespace EvneTro.AppTests;

public class JournalJobTests : RunningApp
{
    /// <summary>
    /// These are ids of the two journal entries in Store: SharedEntry is shared and has one
    /// comment, UnsharedEntry has neither. Hale is an id used as an associated provider and as a
    /// share target.
    /// </summary>
    private const string SharedEntry = "650000000000000000000001";
    private const string UnsharedEntry = "650000000000000000000002";
    private const string Hale = "64a000000000000000000004";

    [Fact]
    public async Task JournalListsEntriesNewestFirstWithSuggestionsAndPullToRefreshSyncs()
    {
        var (page, model) = await OpenJournalAsync();

        var alex = Store.Users.Single(u => u.Username == "alex").Id;
        // The app must list exactly the user's entries from Store, with the most recently updated
        // first.
        Assert.Equal(Store.Entries.Where(e => e.OwnerId == alex).OrderByDescending(e => e.UpdatedAt).Select(e => e.Id),
            model.JournalState.JournalEntries.Select(e => e.Entry.Id.ToString()));
        // Once unread notifications are reloaded, the shared entry must show as unread with its
        // one comment, while the unshared entry stays read.
        await App.Services.GetRequiredService<INotificationState>().UnreadNotifications.ReloadAsync();
        await UntilAsync(() => Item(model, SharedEntry) is { IsUnread: true, HasComments: true, Entry.CommentCount: 1 });
        Assert.False(Item(model, UnsharedEntry).IsUnread);
        // Order() makes this check independent of how suggestions are listed here. The
        // all-suggestions page below is checked in its own order.
        Assert.Equal(["A hard moment", "What went well today?"], model.JournalState.Suggestions.Select(s => s.Suggestion.Title).Order());
        Assert.Equal("Daily check-in", model.JournalState.CheckInTemplates.Single().Title);

        var changed = Store.Entries.Single(e => e.Id == UnsharedEntry);
        (changed.Content.Title, changed.UpdatedAt) = ("Bedtime, week two", Store.Now);
        await PullToRefreshAsync(page, model);
        // The check also waits for IsUpdatingJournalEntries to be false, so the refresh has
        // finished before the next step.
        await UntilAsync(() => model.JournalState.JournalEntries[0].Entry.Content.Title == "Bedtime, week two" && !model.IsUpdatingJournalEntries);

        await OnMainThreadAsync(() => model.ViewAllJournalSuggestionsCommand.ExecuteAsync(null));
        var all = (JournalSuggestionsPageModel)(await WaitForPageAsync<JournalSuggestionsPage>()).BindingContext;
        Assert.Equal(["A hard moment", "What went well today?"], all.JournalSuggestions.Select(t => t.Title));
    }

    [Fact]
    public async Task ABlankEntryIsStoredAtOnceCreatedOnTheServerThenUpdatedOnLeave()
    {
        var (_, journal) = await OpenJournalAsync();
        var model = await OpenEntryAsync(() => journal.NavigateToJournalEntryCommand.ExecuteAsync(null));

        await OnMainThreadAsync(() =>
        {
            (model.Title, model.Body) = ("Park day", "We fed the ducks.");
            return model.SaveJournalCommand.ExecuteAsync(null);
        });
        // The journal list must show the saved title right after the command, with no wait. The
        // server copy is only awaited on the next lines.
        Assert.Equal("Park day", journal.JournalState.JournalEntries[0].Entry.Content.Title);
        var id = model.JournalId.ToString();
        await UntilAsync(() => Store.Entries.Any(e => e.Id == id));

        await OnMainThreadAsync(() => model.Body = "We fed the ducks and ran.");
        // Left by the navigation bar's back arrow.
        await OnMainThreadAsync(() => Shell.Current.Navigation.PopAsync());
        await WaitForPageAsync<JournalPage>();
        await UntilAsync(() => Store.Entries.Single(e => e.Id == id).Content.Body == "We fed the ducks and ran.");
    }

    public static TheoryData<string> StartKinds => ["suggestion", "check-in", "lesson"];

    [Theory]
    [MemberData(nameof(StartKinds))]
    public async Task AnEntryFromASuggestionCheckInOrLessonIsSavedOnLeave(string kind)
    {
        var (_, journal) = await OpenJournalAsync();
        // The lesson start has no journal command. It pushes the entry page directly with a
        // NewEntryFromLessonIntent carrying a new ObjectId and the lesson's title.
        var model = await OpenEntryAsync(() => kind switch
        {
            "suggestion" => journal.CreateJournalEntryFromSuggestionCommand.ExecuteAsync(
                journal.JournalState.Suggestions.Single(s => s.Suggestion.Title == "A hard moment")),
            "check-in" => journal.CreateJournalCheckinEntryCommand.ExecuteAsync(null),
            _ => App.Services.GetRequiredService<INavigationService>().GoToAsync(Navigation.Relative().Push<JournalEntryPageModel>()
                .WithIntent(new NewEntryFromLessonIntent(ObjectId.GenerateNewId(), "Calm Down Corner"))),
        });
        await OnMainThreadAsync(() =>
        {
            if (kind == "check-in")
            {
                // These are option 2 of the first prompt and options 0 and 3 of the second, with
                // nothing in the third. This matches the "[[2],[0,3],[]]" expected below.
                model.CheckinItems[0].Options![2].IsSelected = true;
                model.CheckinItems[1].Options![0].IsSelected = model.CheckinItems[1].Options![3].IsSelected = true;
            }
            else if (kind == "suggestion")
            {
                model.Body = "Bedtime was loud.";
            }
            return Task.CompletedTask;
        });
        // Each start kind is saved only when the entry is left. A lesson entry is saved with no
        // edits at all.
        await LeaveAsync<JournalPage>();

        // UntilAsync returns the server's entry as soon as FirstOrDefault finds it.
        var entry = await UntilAsync(() => Store.Entries.FirstOrDefault(e => e.Id == model.JournalId.ToString()));
        switch (kind)
        {
            case "suggestion":
                Assert.Equal(("A hard moment", "Bedtime was loud."), (entry.Content.Title, entry.Content.Body));
                break;
            case "check-in":
                Assert.StartsWith(Texts.Checkin, entry.Content.Title);
                // Each prompt response's selectedValues is written as JSON and the results are
                // joined into one array, so the expected string lists the chosen indexes prompt by
                // prompt.
                Assert.Equal("[[2],[0,3],[]]", $"[{string.Join(",", entry.TemplateFeedback!["promptResponses"]!.AsArray().Select(r => r!["selectedValues"]!.ToJsonString()))}]");
                break;
            default:
                Assert.Equal("Calm Down Corner", entry.Content.Title);
                break;
        }
    }

    [Fact]
    public async Task PhotosAndVideosAreEncodedStoredUploadedInPartsAndShownInTheGallery()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        // The test grants the media and camera permissions up front, so the pick and capture run
        // without a refusal.
        AndroidDevice.UserGrants.UnionWith(["android.permission.READ_MEDIA_IMAGES", "android.permission.CAMERA"]);
        var (_, journal) = await OpenJournalAsync();
        var model = await OpenEntryAsync(() => journal.NavigateToJournalEntryCommand.ExecuteAsync(null));

        // The picks are a rotated 4×2 JPEG, a 1000-byte clip, and a file one byte over 500 MiB
        // (524,288,001 bytes). The large file must be turned away with FileExceededLimit.
        SystemUi.GalleryPicks.AddRange([RotatedJpeg(folder), File(folder, "clip.mp4", 1000), File(folder, "huge.mp4", 500L * 1024 * 1024 + 1)]);
        // The permission dialog's answer reaches the request only through the activity.
        await OnMainThreadAsync(() => model.PickMediaCommand.ExecuteAsync(null)).WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Contains(Snackbar.Visible, s => s.Text == Texts.FileExceededLimit);
        // The camera returns an 11 MiB (11,534,336-byte) clip. It is large enough to be uploaded
        // in three parts.
        SystemUi.CameraShot = File(folder, "shot.mp4", 11 * 1024 * 1024);
        await OnMainThreadAsync(() => model.CaptureCommand.ExecuteAsync("True"));

        // The oversized pick leaves no item behind, so the three items are the photo, the small
        // clip and the camera clip.
        Assert.Equal([MediaType.Image, MediaType.Video, MediaType.Video], model.MediaFiles.Select(m => m.Type));
        Assert.Equal(3, model.MediaFiles[2].TotalParts);
        await UntilAsync(() => model.MediaFiles.All(m => Store.Files.ContainsKey(m.Id.ToString())));
        using (var photo = SKBitmap.Decode(Store.Files[model.MediaFiles[0].Id.ToString()].Bytes))
        {
            // The stored photo is 2 wide and 4 tall, which shows the EXIF rotation was applied to
            // the 4×2 source before upload.
            Assert.Equal((2, 4), (photo.Width, photo.Height));
        }
        // The video's uploaded bytes must equal the file on disk, so its parts were joined back in
        // order.
        Assert.Equal(System.IO.File.ReadAllBytes(Path.Combine(folder, "shot.mp4")), Store.Files[model.MediaFiles[2].Id.ToString()].Bytes);

        await OnMainThreadAsync(() => model.SaveJournalCommand.ExecuteAsync(null));
        await UntilAsync(() => Store.Entries.Any(e => e.Id == model.JournalId.ToString()));
        // The saved entry lists the media ids in the same order as the entry page.
        Assert.Equal(model.MediaFiles.Select(m => m.Id.ToString()), Store.Entries.Single(e => e.Id == model.JournalId.ToString()).Content.Files);

        // The gallery is opened through the messenger, and the tapped item's Uri must be its
        // selected image.
        await OnMainThreadAsync(() => App.Services.GetRequiredService<IMessenger>().Send(new MediaManagerShowGalleryMessage(model.MediaFiles[0])));
        var gallery = (MediaGalleryPageModel)(await WaitForPageAsync<MediaGalleryPage>()).BindingContext;
        Assert.Equal(model.MediaFiles[0].Uri, gallery.SelectedImage);
    }

    [Fact]
    public async Task DeletingAMediaItemCancelsItsUpload()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        AndroidDevice.UserGrants.Add("android.permission.READ_MEDIA_IMAGES");
        var (_, journal) = await OpenJournalAsync();
        var model = await OpenEntryAsync(() => journal.NavigateToJournalEntryCommand.ExecuteAsync(null));
        // Going offline keeps the upload from finishing, so the delete happens while it is still
        // pending.
        Device.Connectivity.NetworkAccess = NetworkAccess.None;

        SystemUi.GalleryPicks.Add(File(folder, "clip.mp4", 1000));
        await OnMainThreadAsync(() => model.PickMediaCommand.ExecuteAsync(null));
        var media = model.MediaFiles.Single();
        Assert.Contains(await LocalMediaAsync(), m => m.Id == media.Id);
        await OnMainThreadAsync(() => App.Services.GetRequiredService<IMessenger>().Send(new MediaManagerDeleteMessage(media)));
        // Deleting must remove the item from the page, delete its local file, and cancel its
        // encoding token.
        Assert.Empty(model.MediaFiles);
        Assert.False(System.IO.File.Exists(media.Uri));
        Assert.True(media.EncodingCancellationToken.IsCancellationRequested);

        Device.Connectivity.NetworkAccess = NetworkAccess.Internet;
        // Once the connection is back, the queue must drain without the deleted file ever reaching
        // the server or staying in local storage.
        await UntilAsync(() => Pending().Count == 0);
        Assert.False(Store.Files.ContainsKey(media.Id.ToString()));
        Assert.DoesNotContain(await LocalMediaAsync(), m => m.Id == media.Id);
    }

    private async Task<List<LocalMediaEntity>> LocalMediaAsync()
    {
        // Each call opens its own unit of work and disposes it after one read.
        using var unitOfWork = App.Services.GetRequiredService<IUnitOfWorkFactory<CareDbContext>>().Create();
        return await unitOfWork.ReadAsync(db => db.Query<LocalMediaEntity>());
    }

    [Fact]
    public async Task OpeningAnEntryShowsTheNewerRemoteCopyWithItsMediaAndASharedEntryIsReadOnly()
    {
        var (_, journal) = await OpenJournalAsync();
        var remote = Store.Entries.Single(e => e.Id == SharedEntry);
        (remote.Content.Title, remote.UpdatedAt) = ("Calm corner, edited on the web", Store.Now);

        var item = Item(journal, SharedEntry);
        var model = await OpenEntryAsync(() => item.JournalEntryTapCommand.ExecuteAsync(item));

        Assert.Equal("Calm corner, edited on the web", model.Title);
        // The media item's Uri points at the server's files path for that id, and it is shown as
        // an image.
        Assert.EndsWith("/files/64e000000000000000000001", model.MediaFiles.Single().Uri);
        Assert.Equal(MediaType.Image, model.MediaFiles.Single().Type);
        Assert.True(model.IsShared);
        // On a shared entry, saving, sharing and all media actions must be off.
        Assert.False(model.CanExecuteSave || model.CanExecuteShare || model.DisplayMediaOptions || model.CanChooseMedia);
    }

    [Fact]
    public async Task DeletingAnEntryAfterConfirmingRemovesItHereAndOnTheServer()
    {
        var (_, journal) = await OpenJournalAsync();
        var item = Item(journal, UnsharedEntry);
        var model = await OpenEntryAsync(() => item.JournalEntryTapCommand.ExecuteAsync(item));

        // The command's task is kept, not awaited, while its confirmation popup is answered. It is
        // awaited afterwards.
        var deleting = OnMainThreadAsync(() => model.OpenDeleteCommand.ExecuteAsync(null));
        await AnswerPopupAsync<ConfirmPopupViewModel>(popup => popup.ConfirmCommand.Execute(null));
        await deleting;

        await WaitForPageAsync<JournalPage>();
        Assert.DoesNotContain(journal.JournalState.JournalEntries, e => e.Entry.Id.ToString() == UnsharedEntry);
        // The server keeps the entry and marks it with DeletedAt.
        await UntilAsync(() => Store.Entries.Single(e => e.Id == UnsharedEntry).DeletedAt is not null);

        // Deleting a blank, unsaved entry opens no confirmation. Store still holds only its two
        // original entries, so nothing was created on the server.
        var blank = await OpenEntryAsync(() => journal.NavigateToJournalEntryCommand.ExecuteAsync(null));
        await OnMainThreadAsync(() => blank.OpenDeleteCommand.ExecuteAsync(null));
        await WaitForPageAsync<JournalPage>();
        Assert.DoesNotContain(DXPopup.Opened, p => p.BindingContext is ConfirmPopupViewModel);
        Assert.Equal(2, Store.Entries.Count);
    }

    [Fact]
    public async Task SharingWithTheOnlyProviderPreselectsItRecordsTheShareAndLocksTheEntry()
    {
        // With exactly one associated provider, the share popup must preselect that provider.
        Store.Users.Single(u => u.Username == "alex").AssociatedUserIds = [Hale];
        var (_, journal) = await OpenJournalAsync();
        var item = Item(journal, UnsharedEntry);
        var model = await OpenEntryAsync(() => item.JournalEntryTapCommand.ExecuteAsync(item));

        var sharing = OnMainThreadAsync(() => model.OpenShareCommand.ExecuteAsync(null));
        var popup = await UntilAsync(() => DXPopup.Opened.FirstOrDefault(p => p.BindingContext is ShareJournalEntryPopupViewModel));
        await OnMainThreadAsync(() =>
        {
            Assert.True(((ShareJournalEntryPopupViewModel)popup.BindingContext).Providers.Single().IsSelected);
            // The Share button is found by its text, because the popup's buttons are not told
            // apart any other way here.
            popup.GetVisualTreeDescendants().OfType<DevExpress.Maui.Core.DXButton>().Single(b => b.Content as string == Texts.Share).SendClicked();
        });
        // The share command finishes only after the popup's Share is pressed, and is given 15
        // seconds to do so.
        await sharing.WaitAsync(TimeSpan.FromSeconds(15));

        Assert.Equal([Hale], Store.Entries.Single(e => e.Id == UnsharedEntry).SharedWith);
        Assert.True(model.IsShared);
        // Once shared, the entry is locked against saving and adding media.
        Assert.False(model.CanExecuteSave || model.CanChooseMedia);
    }

    [Fact]
    public async Task CommentsOnASharedEntryLoadAddAndDeleteAfterConfirming()
    {
        var (_, journal) = await OpenJournalAsync();
        var item = Item(journal, SharedEntry);
        var model = await OpenEntryAsync(() => item.JournalEntryTapCommand.ExecuteAsync(item));
        // The shared entry loads with its single comment from Store.
        Assert.Equal("660000000000000000000001", model.Comments.Single().Comment.Id.ToString());

        await OnMainThreadAsync(() =>
        {
            model.NewCommentText = "Thank you!";
            return model.AddCommentCommand.ExecuteAsync(null);
        });
        var own = model.Comments.Last();
        // The count text must include the new comment, and the server must store its body.
        Assert.Equal($"{Texts.Comments} (2)", model.CommentCountText);
        Assert.Equal("Thank you!", Store.Comments.Single(c => c.Id == own.Comment.Id.ToString()).Body);

        var deleting = OnMainThreadAsync(() => model.OpenDeleteCommentCommand.ExecuteAsync(own));
        await AnswerPopupAsync<ConfirmPopupViewModel>(popup => popup.ConfirmCommand.Execute(null));
        await deleting;

        // The server marks the comment deleted. Locally its text becomes the author's display name
        // followed by DeletedTheirComment, and the count goes back to 1.
        Assert.NotNull(Store.Comments.Single(c => c.Id == own.Comment.Id.ToString()).DeletedAt);
        Assert.Equal($"Alex Rivera {Texts.DeletedTheirComment}", own.CommentText);
        Assert.Equal($"{Texts.Comments} (1)", model.CommentCountText);
    }

    [Fact]
    public async Task OfflineSavesQueueUpAndAreSentInOrderWhenTheConnectionReturns()
    {
        var (_, journal) = await OpenJournalAsync();
        // Going offline before the entry is opened means the create, the later body edit and the
        // edit to the other entry are all queued.
        Device.Connectivity.NetworkAccess = NetworkAccess.None;
        var model = await OpenEntryAsync(() => journal.NavigateToJournalEntryCommand.ExecuteAsync(null));
        await OnMainThreadAsync(() =>
        {
            model.Title = "Offline";
            return model.SaveJournalCommand.ExecuteAsync(null);
        });
        await OnMainThreadAsync(() => model.Body = "Written on the train.");
        await LeaveAsync<JournalPage>();

        var gone = Store.Entries.Single(e => e.Id == UnsharedEntry);
        var item = Item(journal, UnsharedEntry);
        var opened = await OpenEntryAsync(() => item.JournalEntryTapCommand.ExecuteAsync(item));
        await OnMainThreadAsync(() => opened.Body = "Edited while it was deleted elsewhere.");
        await LeaveAsync<JournalPage>();
        // While the app is offline, the edited entry is removed on the server and an entry owned
        // by someone else is put in place under the new entry's id.
        Store.Entries.Remove(gone);
        var id = model.JournalId.ToString();
        Store.Entries.Add(new CareApi.JournalEntry { Id = id, OwnerId = Hale });
        // The half-second pause gives any send a chance to happen, so the next checks show that
        // three calls stayed queued and nothing failed while offline.
        await Task.Delay(500);
        Assert.Equal(3, Pending().Count);
        Assert.Empty(Store.ErrorDumps);

        Device.Connectivity.NetworkAccess = NetworkAccess.Internet;
        // Back online, the clash produces exactly one error dump, and one call leaves the queue.
        await UntilAsync(() => Store.ErrorDumps.Count == 1);
        await UntilAsync(() => Pending().Count == 2);
        // Removing the clashing entry lets the remaining calls through. The body edit must arrive
        // after the create, and the entry deleted elsewhere must not come back.
        Store.Entries.RemoveAll(e => e.Id == id);
        await UntilAsync(() => Pending().Count == 0, seconds: 30);
        Assert.Equal("Written on the train.", Store.Entries.Single(e => e.Id == id).Content.Body);
        Assert.DoesNotContain(Store.Entries, e => e.Id == UnsharedEntry);
    }

    /// <summary>
    /// Each start kind is paired with whether leaving the untouched entry should save it. Only the
    /// lesson start does.
    /// </summary>
    public static TheoryData<string, bool> UntouchedStarts => new() { { "blank", false }, { "suggestion", false }, { "check-in", false }, { "lesson", true } };

    [Theory]
    [MemberData(nameof(UntouchedStarts))]
    public async Task LeavingAnUntouchedEntrySavesOnlyAnEntryStartedAfterALesson(string kind, bool saved)
    {
        var (_, journal) = await OpenJournalAsync();
        var model = await OpenEntryAsync(() => kind switch
        {
            "blank" => journal.NavigateToJournalEntryCommand.ExecuteAsync(null),
            "suggestion" => journal.CreateJournalEntryFromSuggestionCommand.ExecuteAsync(journal.JournalState.Suggestions[0]),
            "check-in" => journal.CreateJournalCheckinEntryCommand.ExecuteAsync(null),
            _ => App.Services.GetRequiredService<INavigationService>().GoToAsync(Navigation.Relative().Push<JournalEntryPageModel>()
                .WithIntent(new NewEntryFromLessonIntent(ObjectId.GenerateNewId(), "Calm Down Corner"))),
        });
        await LeaveAsync<JournalPage>();

        // A saved entry raises the user's two entries to three.
        Assert.Equal(saved ? 3 : 2, journal.JournalState.JournalEntries.Count);
    }

    [Fact]
    public async Task ALocalCopyNewerThanTheServersWinsAndASyncKeepsTheLocalVisitDate()
    {
        var (page, journal) = await OpenJournalAsync();
        var item = Item(journal, UnsharedEntry);
        var model = await OpenEntryAsync(() => item.JournalEntryTapCommand.ExecuteAsync(item));
        // The edit is made offline, so only the local copy changes. Leaving must still record a
        // visit date.
        Device.Connectivity.NetworkAccess = NetworkAccess.None;
        await OnMainThreadAsync(() => model.Title = "Edited here");
        await LeaveAsync<JournalPage>();
        var visitedAt = Item(journal, UnsharedEntry).Entry.VisitedAt;
        Assert.NotNull(visitedAt);

        item = Item(journal, UnsharedEntry);
        model = await OpenEntryAsync(() => item.JournalEntryTapCommand.ExecuteAsync(item));
        // The newer local edit must win over the older server copy when the entry is reopened.
        Assert.Equal("Edited here", model.Title);
        await LeaveAsync<JournalPage>();
        // The visit date from this second leave is the one the refresh must keep.
        visitedAt = Item(journal, UnsharedEntry).Entry.VisitedAt;

        Device.Connectivity.NetworkAccess = NetworkAccess.Internet;
        await UntilAsync(() => Pending().Count == 0);
        var remote = Store.Entries.Single(e => e.Id == UnsharedEntry);
        (remote.Content.Title, remote.UpdatedAt) = ("Edited on the web", Store.Now.AddMinutes(1));
        await PullToRefreshAsync(page, journal);
        await UntilAsync(() => Item(journal, UnsharedEntry).Entry.Content.Title == "Edited on the web");
        // The refresh takes the server's title but must keep the local visit date.
        Assert.Equal(visitedAt, Item(journal, UnsharedEntry).Entry.VisitedAt);
    }

    [Fact]
    public async Task ShareNeedsProvidersAndContentAndWithSeveralProvidersNoneIsPreselected()
    {
        var (_, journal) = await OpenJournalAsync();
        var model = await OpenEntryAsync(() => journal.NavigateToJournalEntryCommand.ExecuteAsync(null));
        await OnMainThreadAsync(() => model.Title = "Only a title");
        // Sharing needs a body as well as a title.
        Assert.False(model.CanExecuteShare);
        await OnMainThreadAsync(() => model.Body = "And a body");
        Assert.True(model.CanExecuteShare);

        var sharing = OnMainThreadAsync(() => model.OpenShareCommand.ExecuteAsync(null));
        await AnswerPopupAsync<ShareJournalEntryPopupViewModel>(popup =>
        {
            // With two providers, none is preselected and Share stays disabled. Cancelling must
            // leave the entry unshared.
            Assert.Equal(2, popup.Providers.Count);
            Assert.DoesNotContain(popup.Providers, p => p.IsSelected);
            Assert.False(popup.CanExecuteShare);
            popup.CancelCommand.Execute(null);
        });
        await sharing;
        Assert.False(model.IsShared);
    }

    /// <summary>
    /// Single throws if the id is missing from the list or appears more than once.
    /// </summary>
    private static JournalEntryItemViewModel Item(JournalPageModel model, string id) =>
        model.JournalState.JournalEntries.Single(e => e.Entry.Id.ToString() == id);

    /// <summary>
    /// ToList takes a snapshot, so a poll counts one stable set of pending calls.
    /// </summary>
    private IReadOnlyList<PendingInvocation> Pending() =>
        App.Services.GetRequiredService<IDeferredProcedures>().PendingInvocations.ToList();

    private async Task<(JournalPage Page, JournalPageModel Model)> OpenJournalAsync()
    {
        await LoginAsync();
        var page = await GoToTabAsync<JournalPage>();
        var model = (JournalPageModel)page.BindingContext;
        // Two entries is the user's full list in Store, so the page has finished its first load.
        await UntilAsync(() => model.JournalState.JournalEntries.Count == 2);
        return (page, model);
    }

    private async Task<JournalEntryPageModel> OpenEntryAsync(Func<Task> open)
    {
        await OnMainThreadAsync(open);
        var model = (JournalEntryPageModel)(await WaitForPageAsync<JournalEntryPage>()).BindingContext;
        // The model is returned only once IsLoading is false, so callers see the entry's loaded
        // content.
        await UntilAsync(() => !model.IsLoading);
        return model;
    }

    private Task PullToRefreshAsync(JournalPage page, JournalPageModel model) => OnMainThreadAsync(() =>
    {
        // The pull is sent to the collection view bound to JournalEntries, which refreshes the
        // same list the tests read.
        page.GetVisualTreeDescendants().OfType<DXCollectionView>().Single(l => l.ItemsSource == model.JournalState.JournalEntries).SendPullToRefresh();
        return Task.CompletedTask;
    });

    private async Task LeaveAsync<TBack>() where TBack : Page
    {
        // The pop goes through the navigation service, unlike the shell back arrow used in the
        // blank-entry test.
        await OnMainThreadAsync(() => App.Services.GetRequiredService<INavigationService>().GoToAsync(Navigation.Relative().Pop()));
        await WaitForPageAsync<TBack>();
    }

    private async Task AnswerPopupAsync<TModel>(Action<TModel> answer)
    {
        // The first opened popup whose BindingContext is a TModel is the one answered.
        var popup = await UntilAsync(() => DXPopup.Opened.FirstOrDefault(p => p.BindingContext is TModel));
        await OnMainThreadAsync(() =>
        {
            answer((TModel)popup.BindingContext);
            return Task.CompletedTask;
        });
    }

    /// <summary>
    /// Polls every 50 ms on the test's own thread, not the main thread, and fails after the given
    /// seconds (15 by default).
    /// </summary>
    private static async Task<T> UntilAsync<T>(Func<T?> value, int seconds = 15)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (true)
        {
            // A value counts as ready only when it is neither null nor false, so a boxed false
            // keeps the loop polling.
            if (value() is { } result && result is not false)
            {
                return result;
            }

            Assert.True(DateTime.UtcNow < until, "Timed out waiting.");
            await Task.Delay(50);
        }
    }

    /// <summary>
    /// The condition is mapped to true or null, so the generic version returns as soon as it holds.
    /// </summary>
    private static Task UntilAsync(Func<bool> condition, int seconds = 15) => UntilAsync<object>(() => condition() ? true : null, seconds);

    private static string File(string folder, string name, long length)
    {
        var path = Path.Combine(folder, name);
        using var file = System.IO.File.Create(path);
        // Files under 64 MiB get real bytes, where i * 7 wraps to a byte (i = 37 gives 259, stored
        // as 3). Larger sizes only set the length, so the cast to int never overflows.
        if (length < 1024 * 1024 * 64)
        {
            file.Write(Enumerable.Range(0, (int)length).Select(i => (byte)(i * 7)).ToArray());
        }
        else
        {
            file.SetLength(length);
        }
        return path;
    }

    /// <summary>A 4x2 JPEG whose EXIF orientation (6) says it must be turned 90 degrees to look upright.</summary>
    private static string RotatedJpeg(string folder)
    {
        using var bitmap = new SKBitmap(4, 2);
        bitmap.Erase(SKColors.Red);
        // The encoder's JPEG carries no EXIF, so an orientation segment is added by hand.
        var jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
        byte[] exif = [0xFF, 0xE1, 0, 34, .."Exif\0\0"u8, .."MM\0*"u8, 0, 0, 0, 8, 0, 1, 0x01, 0x12, 0, 3, 0, 0, 0, 1, 0, 6, 0, 0, 0, 0, 0, 0];
        var path = Path.Combine(folder, "photo.jpg");
        // The segment goes right after the two-byte start-of-image marker, ahead of the encoder's
        // own segments.
        System.IO.File.WriteAllBytes(path, [.. jpeg[..2], .. exif, .. jpeg[2..]]);
        return path;
    }
}
