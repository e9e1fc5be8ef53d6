/*
 * Runs the app through notifications, tapped pushes, device-token registration, profile editing,
 * push settings, version checks, polling and a journal-ownership check. Tests seed Store, sign in,
 * and act on controls or page-model commands, routing each UI action through OnMainThreadAsync,
 * while UntilAsync polls on the main thread for up to 20 seconds and fails on any dispatcher
 * fault. TapPushAsync builds the tray intent the Firebase plugin would show and hands it to the
 * activity. NotifyComment adds a journal-comment notification to the store for the polling tests.
 * Tests that grant the notification permission revoke it again before they end.
 */
using System.Text.Json.Nodes;
using CareApi;
using DevExpress.Maui.CollectionView;
using DevExpress.Maui.Controls;
using EvneTro.Data;
using EvneTro.Data.Journal;
using EvneTro.I18n;
using EvneTro.PageModels;
using EvneTro.PageModels.Journal;
using EvneTro.PageModels.LessonModule;
using EvneTro.PageModels.Login;
using EvneTro.PageModels.UserProfile;
using EvneTro.Pages;
using EvneTro.Pages.Journal;
using EvneTro.Pages.Lesson;
using EvneTro.Pages.LessonModule;
using EvneTro.Pages.UserProfile;
using EvneTro.Popups;
using EvneTro.Services;
using EvneTro.ViewModels;
using EvneTro.ViewModels.Notifications;
using Firebase.Messaging;
using EvneTro.States;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Time.Testing;
using MongoDB.Bson;
using Nalu;
using Plugin.Firebase.CloudMessaging;
using StandIn;

namespace EvneTro.AppTests;

public class NotificationProfileJobTests : RunningApp
{
    /// <summary>
    /// Alex is the id of the user that LoginAsync signs in, as the saved profile edits show;
    /// FirstEntry is a journal entry that already has a comment.
    /// </summary>
    private const string Alex = "64a000000000000000000001";
    private const string CalmCorner = "64c000000000000000000004";
    private const string FirstEntry = "650000000000000000000001";
    /// <summary>
    /// Android runtime permission for posting notifications, granted or revoked on the test device.
    /// </summary>
    private const string PostNotifications = "android.permission.POST_NOTIFICATIONS";

    [Fact]
    public async Task NotificationsListLoadsMoreMarksAllReadAndOpensAModuleLessonAndEntry()
    {
        // Twenty-five lesson notifications an hour apart; together with the seeded ones the
        // history reaches 28 items, 27 of them unread, loaded 20 per page.
        for (var i = 0; i < 25; i++)
        {
            Store.Notifications.Add(new Notification
            {
                UserId = Alex, Type = "lessonAssigned", CreatedAt = new DateTime(2024, 1, 1).AddHours(i),
                Lesson = JsonNode.Parse($$"""{"lessonId":"{{CalmCorner}}","lessonTitle":"L{{i}}","areaId":"64b000000000000000000001","areaTitle":"A"}"""),
            });
        }

        var home = await LoginAsync();
        await OnMainThreadAsync(() => ((HomePageModel)home.BindingContext).OpenNotificationsCommand.ExecuteAsync(null));
        var page = await WaitForPageAsync<NotificationsPage>();
        var state = ((NotificationsPageModel)page.BindingContext).NotificationState;
        var list = page.FindByName<DXCollectionView>("CollectionView");
        await UntilAsync(() => state.NotificationHistory.Count == 20);

        // Loading more fetches the remaining 8, after which CanLoadMore turns false.
        await OnMainThreadAsync(list.SendLoadMore);
        await UntilAsync(() => state.NotificationHistory.Count == 28 && !state.NotificationHistory.CanLoadMore);
        Assert.Equal(27, state.UnreadNotifications.Count);

        // Marking all as read sets ViewedAt on every stored notification and empties the unread
        // list.
        await OnMainThreadAsync(() => ((NotificationsPageModel)page.BindingContext).MarkAllAsReadCommand.ExecuteAsync(null));
        await UntilAsync(() => Store.Notifications.All(n => n.ViewedAt is not null));
        Assert.Empty(state.UnreadNotifications);

        // Pull-to-refresh resets the history to its first 20 items, all now read.
        await OnMainThreadAsync(list.SendPullToRefresh);
        await UntilAsync(() => state.NotificationHistory.Count == 20 && state.NotificationHistory.All(n => !n.Unread));
        // Each tap picks a notification by view-model type, checking that module, lesson and
        // journal-comment notifications each route to their own page.
        await OnMainThreadAsync(() => list.SendTap(state.NotificationHistory.OfType<ModuleAssignedNotificationViewModel>().First()));
        var module = (LessonsWithinModulePageModel)(await WaitForPageAsync<LessonsWithinModulePage>()).BindingContext;
        await UntilAsync(() => !module.IsLoading);
        Assert.Equal("Bedtime Module", module.Title);
        await PopAsync();
        await WaitForPageAsync<NotificationsPage>();
        await OnMainThreadAsync(() => list.SendTap(state.NotificationHistory.OfType<LessonAssignedNotificationViewModel>().First()));
        var lesson = (LessonPageModel)(await WaitForPageAsync<LessonPage>()).BindingContext;
        await UntilAsync(() => !lesson.IsLoading);
        Assert.Equal("Calm Down Corner", lesson.Lesson.Title);
        await PopAsync();
        await WaitForPageAsync<NotificationsPage>();
        await OnMainThreadAsync(() => list.SendTap(state.NotificationHistory.OfType<NewJournalCommentNotificationViewModel>().Single()));
        var entry = (JournalEntryPageModel)(await WaitForPageAsync<JournalEntryPage>()).BindingContext;
        await UntilAsync(() => entry.Comments.Any(c => c.CommentText.StartsWith("Great start!")));
    }

    [Fact]
    public async Task TappedPushOpensItsPageAfterLoginOrAtOnce()
    {
        // The push is tapped while still on the login page; its target is held and opened once
        // login completes.
        var login = (LoginPageModel)(await WaitForPageAsync<LoginPage>()).BindingContext;
        await TapPushAsync("newJournalComment", FirstEntry, "Morgan Hale commented");
        await OnMainThreadAsync(() =>
        {
            (login.LoginViewModel.EmailOrUsername, login.LoginViewModel.Password) = ("alex", "Parent123");
            return login.LoginCommand.ExecuteAsync(null);
        });
        var entry = (JournalEntryPageModel)(await WaitForPageAsync<JournalEntryPage>()).BindingContext;
        await UntilAsync(() => entry.Comments.Any(c => c.CommentText.StartsWith("Great start!")));

        // Renaming the lesson in the store shows that a tapped push refreshes the assigned
        // lessons, and the pending push data must be cleared once it is handled.
        Store.Lessons.Single(l => l.Id == CalmCorner).Title = "Calm Down Corner, revised";
        await TapPushAsync("lessonAssigned", CalmCorner, "You have a new lesson");
        await WaitForPageAsync<LessonPage>();
        await UntilAsync(() => App.Services.GetRequiredService<IAssignedLessonsViewModel>().TodoLessons.Any(l => l.Title == "Calm Down Corner, revised"));
        await UntilAsync(() => App.Services.GetRequiredService<INotificationService>().PendingPushNotificationData is null);

        // While signed in, a module push opens its page at once.
        await TapPushAsync("moduleAssigned", "64c000000000000000000005", "You were assigned \"Bedtime Module\"");
        var module = (LessonsWithinModulePageModel)(await WaitForPageAsync<LessonsWithinModulePage>()).BindingContext;
        Assert.Equal("Bedtime Module", module.Title);
    }

    [Fact]
    public async Task DeviceTokenIsRegisteredOnGrantChangeAndStartAndDeletedAtLogout()
    {
        // Granting before login lets the token be registered after the foreground round trip.
        AndroidDevice.Grant(PostNotifications);
        await LoginAsync();
        await BackAndForthAsync();
        // The store must map the current token to the signed-in user.
        await UntilAsync(() => FirebaseMessaging.Instance.Token is { } granted && Store.Devices.GetValueOrDefault(granted) == Alex);

        // A second activity is created in the same process, as after Back and a relaunch: a changed token is still sent once.
        await OnMainThreadAsync(() =>
        {
            Activity.PerformPause();
            var relaunched = new MainActivity();
            relaunched.PerformCreate(null);
            relaunched.PerformResume();
        });
        // Rotating the token gives a new value that must reach the store, leave the deferred queue
        // empty and appear in no error dump.
        var changed = await OnMainThreadAsync(FirebaseMessaging.Instance.RotateToken);
        await UntilAsync(() => Store.Devices.GetValueOrDefault(changed) == Alex
                               && App.Services.GetRequiredService<IDeferredProcedures>().PendingInvocations.Count == 0);
        Assert.DoesNotContain(Store.ErrorDumps.Values, dump => dump!.ToJsonString().Contains(changed));

        // At the restart the same token is sent again: the server refuses it, and the queue drops it with a report.
        await RestartAsync();
        await WaitForPageAsync<HomePage>();
        await UntilAsync(() => Store.ErrorDumps.Values.Any(dump => dump!.ToJsonString().Contains(changed))
                               && App.Services.GetRequiredService<IDeferredProcedures>().PendingInvocations.Count == 0);
        // Two tokens are stored: the first one and the rotated one.
        Assert.Equal(2, Store.Devices.Count);

        var profile = await GoToTabAsync<ProfilePage, ProfilePageModel>();
        // Logging out clears the Firebase token.
        await OnMainThreadAsync(() => profile.LogoutCommand.ExecuteAsync(null));
        await WaitForPageAsync<LoginPage>();
        Assert.Null(FirebaseMessaging.Instance.Token);
        AndroidDevice.Revoke(PostNotifications);
    }

    [Fact]
    public async Task ProfileTabShowsTheUserAndLeadsOnward()
    {
        await LoginAsync();
        var model = await GoToTabAsync<ProfilePage, ProfilePageModel>();
        Assert.Equal(("Alex", "alex@example.org"), (model.AuthenticationState.CurrentUser.FirstName, model.AuthenticationState.CurrentUser.Email));

        await OnMainThreadAsync(() => model.EditProfileCommand.ExecuteAsync(null));
        await WaitForPageAsync<EditProfilePage>();
        await PopAsync();
        await OnMainThreadAsync(() => model.ChangePasswordCommand.ExecuteAsync(null));
        await WaitForPageAsync<SetupPasswordPage>();
        await PopAsync();
        await OnMainThreadAsync(() => model.PushNotificationSettingsCommand.ExecuteAsync(null));
        await WaitForPageAsync<PushNotificationSettingsPage>();
    }

    [Fact]
    public async Task EditProfileValidatesSavesAndUploadsAnAvatar()
    {
        await LoginAsync();
        var profile = await GoToTabAsync<ProfilePage, ProfilePageModel>();
        await OnMainThreadAsync(() => profile.EditProfileCommand.ExecuteAsync(null));
        var model = (EditProfilePageModel)(await WaitForPageAsync<EditProfilePage>()).BindingContext;
        // The form opens valid, with the pronoun picker preset to TheyThem.
        Assert.Equal((true, Texts.TheyThem), (model.SaveCommand.CanExecute(null), model.Pronouns[model.SelectedPronounIndex]));

        // Only the first name is blurred, yet the email and phone errors show as well and saving
        // is disabled.
        await OnMainThreadAsync(() =>
        {
            (model.FirstName, model.Email, model.PhoneNumber) = ("", "alex@", "555");
            model.FirstNameBlurCommand.Execute(null);
            return Task.CompletedTask;
        });
        Assert.Equal((Texts.FieldRequired, Texts.EmailAddressNotValid, Texts.PhoneNumberNotValid, false),
            (model.FirstNameErrorMessage, model.EmailErrorMessage, model.PhoneNumberErrorMessage, model.SaveCommand.CanExecute(null)));

        // This save is answered with EmailAddressNotValid, so the email error stays set.
        await OnMainThreadAsync(() =>
        {
            (model.FirstName, model.Email, model.PhoneNumber) = ("Alexis", "jordan@example.org", "5550100123");
            return model.SaveCommand.ExecuteAsync(null);
        });
        Assert.Equal(Texts.EmailAddressNotValid, model.EmailErrorMessage);

        // The save is started without awaiting and a pop is requested at once; the pop resolves
        // false, so the page cannot be left during the save.
        var leaving = await OnMainThreadAsync(() =>
        {
            model.Email = "alexis@example.org";
            _ = model.SaveCommand.ExecuteAsync(null);
            return App.Services.GetRequiredService<INavigationService>().GoToAsync(Navigation.Relative().Pop());
        });
        Assert.False(await leaving);
        await UntilAsync(() => !model.IsLoading);
        var alex = Store.Users.Single(u => u.Id == Alex);
        // The edited fields hold the new values while the last name and pronoun are unchanged.
        Assert.Equal(("Alexis", "Rivera", "alexis@example.org", "5550100123", Texts.TheyThem), (alex.FirstName, alex.LastName, alex.Email, alex.PhoneNumber, alex.Pronoun));

        // Grants gallery access, writes the given bytes as me.png in the data folder and queues
        // that file as the gallery pick, so the upload command receives it without any picker UI.
        AndroidDevice.UserGrants.Add("android.permission.READ_MEDIA_IMAGES");
        var picture = Path.Combine(Device.DataFolder, "me.png");
        File.WriteAllBytes(picture, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg=="));
        SystemUi.GalleryPicks.Add(picture);
        await OnMainThreadAsync(() => model.UploadImageCommand.ExecuteAsync(null));
        // The upload stores a file under the user's new avatar id, which the page model also
        // exposes.
        Assert.True(Store.Files.ContainsKey(alex.AvatarFileId!));
        Assert.Equal(alex.AvatarFileId, model.NewAvatarId);
    }

    [Fact]
    public async Task PushSettingsSaveEachToggleRevertAFailureAndOpenTheAppSettings()
    {
        // With the permission revoked, the page reports push as unauthorized while every toggle
        // still shows on.
        AndroidDevice.Revoke(PostNotifications);
        await LoginAsync();
        var profile = await GoToTabAsync<ProfilePage, ProfilePageModel>();
        await OnMainThreadAsync(() => profile.PushNotificationSettingsCommand.ExecuteAsync(null));
        var page = await WaitForPageAsync<PushNotificationSettingsPage>();
        var model = (PushNotificationSettingsPageModel)page.BindingContext;
        var toggles = page.GetVisualTreeDescendants().OfType<Switch>().ToList();
        await UntilAsync(() => !model.IsProcessing);
        Assert.False(model.IsPushAuthorized);
        Assert.All(toggles, t => Assert.True(t.IsToggled));

        // Turning the first switch off saves LessonAssignment as false in the store.
        await OnMainThreadAsync(() => toggles[0].IsToggled = false);
        await UntilAsync(() => !model.IsProcessing && !Store.Users.Single(u => u.Id == Alex).PushNotificationSettings.LessonAssignment);

        // After the clock moves 31 days ahead, the second toggle's save fails: the switch flips
        // back on and JournalUpdates stays true.
        Clock.Advance(TimeSpan.FromDays(31));
        await OnMainThreadAsync(() => toggles[1].IsToggled = false);
        await UntilAsync(() => !model.IsProcessing && toggles[1].IsToggled);
        Assert.True(Store.Users.Single(u => u.Id == Alex).PushNotificationSettings.JournalUpdates);

        // The page's only Button opens the system settings page for this app's package.
        var openSettings = page.GetVisualTreeDescendants().OfType<Button>().Single();
        Assert.True(openSettings.IsVisible);
        await OnMainThreadAsync(() => openSettings.Command.Execute(null));
        Assert.Equal("package:" + AndroidDevice.PackageName, SystemUi.StartedActivities.Last().Data?.ToString());

        // Granting and a foreground round trip re-check authorization, which hides the settings
        // button.
        AndroidDevice.Grant(PostNotifications);
        await BackAndForthAsync();
        await UntilAsync(() => model.IsPushAuthorized && !openSettings.IsVisible);
        AndroidDevice.Revoke(PostNotifications);
    }

    [Fact]
    public async Task BelowTheMinimumVersionTheUpgradePopupStays()
    {
        // A minimum version above the app's own makes the forced-upgrade popup appear after a
        // foreground round trip, even on the login page.
        Store.AppInfo["android"]!["minimumSupportedVersion"] = "99.0.0";
        await WaitForPageAsync<LoginPage>();
        await BackAndForthAsync();
        var popup = await PopupAsync<ForceUpgradePopup>();

        // Upgrade opens the store listing for this package, but the popup stays open and a tap on
        // the scrim does not close it.
        await OnMainThreadAsync(() => ((ForceUpgradePopupViewModel)popup.BindingContext).UpgradeCommand.ExecuteAsync(null));
        Assert.Equal($"https://play.google.com/store/apps/details?id={AndroidDevice.PackageName}", Device.Launcher.Opened.Single().ToString());
        Assert.True(popup.IsOpen);
        Assert.False(popup.CloseOnScrimTap);
    }

    [Fact]
    public async Task BelowTheLatestVersionARootPageOffersTheUpgrade()
    {
        (Store.AppInfo["android"]!["minimumSupportedVersion"], Store.AppInfo["android"]!["latestVersion"]) = ("0.1.0", "99.0.0");
        // Only the latest version is above the app's own, so the upgrade is offered but can be
        // cancelled.
        await LoginAsync();
        await BackAndForthAsync();
        // The popup waits for the check's answer, then for the next root page: the user moves between the tabs.
        var until = DateTime.UtcNow.AddSeconds(20);
        // Switching between the two tabs in turn gives the popup a fresh root page on which to
        // appear.
        for (var tries = 0; !await OnMainThreadAsync(() => DXPopup.Opened.OfType<NewAppVersionPopup>().Any()); tries++)
        {
            Assert.True(DateTime.UtcNow < until, "No new-version popup.");
            await Task.Delay(200);
            if (tries % 2 == 0)
                await GoToTabAsync<ProfilePage, ProfilePageModel>();
            else
                await GoToTabAsync<HomePage, HomePageModel>();
        }

        var popup = await PopupAsync<NewAppVersionPopup>();

        var model = (NewAppVersionPopupViewModel)popup.BindingContext;
        await OnMainThreadAsync(() => model.UpgradeCommand.ExecuteAsync(null));
        // Upgrade launches exactly one link, and cancel closes the popup.
        Assert.Single(Device.Launcher.Opened);
        await OnMainThreadAsync(() => model.CancelCommand.Execute(null));
        Assert.False(popup.IsOpen);
    }

    [Fact]
    public async Task ForegroundPollingShowsNewCommentsOnTheJournalTab()
    {
        // Existing notifications are marked viewed so only the new comment counts as unread.
        Store.Notifications.ForEach(n => n.ViewedAt ??= DateTime.UtcNow);
        var home = (HomePageModel)(await LoginAsync()).BindingContext;
        var shell = await OnMainThreadAsync(() => (AppShellViewModel)Shell.Current.BindingContext);
        Assert.False(shell.HasJournalNotifications);

        // A comment arrives while the app is in the background; after returning, polling finds it
        // and sets the journal tab's notification flag.
        await SendToBackgroundAsync();
        NotifyComment();
        await BringToForegroundAsync();

        await UntilAsync(() => home.NotificationState.UnreadNotifications.Count == 1);
        await UntilAsync(() => shell.HasJournalNotifications);
    }

    [Fact]
    public async Task PollingReloadsEachIntervalAndNotAfterItStops()
    {
        Store.Notifications.ForEach(n => n.ViewedAt ??= DateTime.UtcNow);
        await LoginAsync();
        await SendToBackgroundAsync();
        // The poller gets a FakeTimeProvider so its interval passes only when the test advances
        // it.
        var time = new FakeTimeProvider(DateTimeOffset.UtcNow);
        var state = App.Services.GetRequiredService<INotificationState>();
        var poller = new NotificationsPollerForegroundHostedService(state, App.Services.GetRequiredService<IAuthenticationState>(), time);
        await OnMainThreadAsync(() => poller.StartAsync(CancellationToken.None));
        await UntilAsync(() => !state.UnreadNotifications.IsLoading);

        NotifyComment();
        // Thirty seconds on the fake clock brings one reload that finds the comment.
        time.Advance(TimeSpan.FromSeconds(30));
        await UntilAsync(() => state.UnreadNotifications.Count == 1);

        // Once stopped, five minutes on the clock plus a half-second wait bring no reload, so the
        // count stays at 1.
        await OnMainThreadAsync(() => poller.StopAsync(CancellationToken.None));
        NotifyComment();
        time.Advance(TimeSpan.FromMinutes(5));
        await Task.Delay(500);
        Assert.Equal(1, await OnMainThreadAsync(() => state.UnreadNotifications.Count));
    }

    [Fact]
    public async Task AnotherUsersJournalRowsLogTheUserOut()
    {
        await LoginAsync();
        // A journal row owned by a newly generated id, not the user's, is written straight into
        // the local database.
        using (var unitOfWork = App.Services.GetRequiredService<IUnitOfWorkFactory<CareDbContext>>().Create())
        {
            unitOfWork.AddRange(new JournalEntryEntity
            {
                Id = ObjectId.GenerateNewId(), CreatedAt = DateTime.UtcNow, UpdatedAt = DateTime.UtcNow,
                OwnerId = ObjectId.GenerateNewId(), Content = new ContentEntity { Title = "Not mine" },
            });
            await unitOfWork.SaveChangesAsync();
        }

        // At restart the foreign row signs the user out: the stored auth token is gone and the
        // security alert is shown.
        await RestartAsync();
        await WaitForPageAsync<LoginPage>();
        Assert.Null(await Device.SecureStorage.GetAsync("AuthToken"));
        await UntilAsync(() => SystemUi.Alerts.Any(alert => alert.Message == Texts.SecurityErrorAlertMessage));
    }

    /// <summary>
    /// Adds a newJournalComment notification for the user about FirstEntry, with a fresh comment id
    /// each time.
    /// </summary>
    private void NotifyComment() => Store.Notify(Alex, "newJournalComment",
        new { id = ObjectId.GenerateNewId().ToString(), author = "Morgan Hale", comment = "Nice" },
        new { id = FirstEntry, title = "First week with the calm corner" });

    /// <summary>
    /// Builds the intent a tapped tray notification would carry, with the type and id as data, and
    /// delivers it to the activity.
    /// </summary>
    private async Task TapPushAsync(string type, string id, string body)
    {
        var intent = FirebaseCloudMessagingImplementation.Instance.ShowInTray(new FCMNotification("Care", body, new Dictionary<string, string> { ["type"] = type, ["id"] = id }));
        await OnMainThreadAsync(() => Activity.PerformNewIntent(intent));
    }

    private async Task BackAndForthAsync()
    {
        await SendToBackgroundAsync();
        await BringToForegroundAsync();
    }

    /// <summary>
    /// Waits until a popup of the given type is open, then returns the single open one.
    /// </summary>
    private async Task<TPopup> PopupAsync<TPopup>() where TPopup : DXPopup
    {
        await UntilAsync(() => DXPopup.Opened.OfType<TPopup>().Any());
        return DXPopup.Opened.OfType<TPopup>().Single();
    }

    private Task PopAsync() =>
        OnMainThreadAsync(() => App.Services.GetRequiredService<INavigationService>().GoToAsync(Navigation.Relative().Pop()));

    /// <summary>
    /// Opens the tab page and casts its binding context to the requested model type.
    /// </summary>
    private async Task<TModel> GoToTabAsync<TPage, TModel>() where TPage : Page where TModel : class
    {
        return (TModel)(await GoToTabAsync<TPage>()).BindingContext;
    }

    /// <summary>
    /// Checks every 50 ms on the main thread, failing at once on a dispatcher fault or after 20
    /// seconds.
    /// </summary>
    private async Task UntilAsync(Func<bool> condition)
    {
        var until = DateTime.UtcNow.AddSeconds(20);
        while (!await OnMainThreadAsync(condition))
        {
            Assert.Empty(Device.Dispatcher.Faults);
            Assert.True(DateTime.UtcNow < until, "The condition was not met in time.");
            await Task.Delay(50);
        }
    }
}
