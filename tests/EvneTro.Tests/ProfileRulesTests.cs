using IxtaTra.Client.Models.Notifications;
using IxtaTra.Client.Responses;
using EvneTro.PageModels.Popups;
using EvneTro.Popups;
using EvneTro.Services;
using EvneTro.States;
using EvneTro.Validators;
using EvneTro.ViewModels;
using MongoDB.Bson;
using Sentry.Extensibility;
using StandIn.Essentials;
using AppInfo = IxtaTra.Client.Responses.AppInfo;

namespace EvneTro.Tests;

public sealed class ProfileRulesTests
{
    /// <summary>
    /// Surrounding spaces are accepted, but a missing domain part, a missing @ or a display-name
    /// form is rejected.
    /// </summary>
    [Theory]
    [InlineData("alex@example.org", true)]
    [InlineData(" alex@example.org ", true)]
    [InlineData("alex@example.", false)]
    [InlineData("alex.example.org", false)]
    [InlineData("Alex <alex@example.org>", false)]
    public void AnEmailIsOneBareAddress(string email, bool valid) => Assert.Equal(valid, EmailAddressValidator.IsValid(email));

    /// <summary>
    /// 1.9.0 to 1.10.0 counts as newer, so parts are compared as numbers, not as text; a latest
    /// value that isn't a version offers nothing.
    /// </summary>
    [Theory]
    [InlineData("1.4.0", "1.4.1", true)]
    [InlineData("1.9.0", "1.10.0", true)]
    [InlineData("1.4.1", "1.4.1", false)]
    [InlineData("2.0.0", "1.10.0", false)]
    [InlineData("1.0.0", "latest", false)]
    public void ANewerVersionIsOfferedOnceOnARootPage(string installed, string latest, bool offered)
    {
        var popups = new RecordingPopups();
        var service = new AppInfoService(null!, new StandInAppInfo { Version = Version.Parse(installed) }, popups, DisabledHub.Instance);

        service.OnAppVersionChecked(new AppInfo("0.1.0", latest));
        // A non-root navigation shows nothing, and of the two root navigations only the first
        // opens the popup.
        service.OnNavigated(isMainPage: false);
        service.OnNavigated(isMainPage: true);
        service.OnNavigated(isMainPage: true);

        Assert.Equal(offered ? [typeof(NewAppVersionPopupViewModel)] : [], popups.Opened);
    }

    [Fact]
    public async Task MoreNotificationsAreAskedForBeforeTheLastOneHeldUntilAShortPage()
    {
        var service = new PagedNotifications(45);
        var state = new NotificationState(service, null!, TimeProvider.System);

        await state.NotificationHistory.ReloadAsync();
        await state.NotificationHistory.LoadMoreAsync();
        Assert.True(state.NotificationHistory.CanLoadMore);
        await state.NotificationHistory.LoadMoreAsync();

        // Trace with 45 items and pages of 20, as the cursors show: Reload uses no cursor and gets
        // 0–19, then 20–39 follow All[19], then 40–44 follow All[39]. That last page is short, so
        // CanLoadMore turns false.
        Assert.Equal([null, service.All[19].Id, service.All[39].Id], service.Cursors);
        Assert.Equal(service.All.Select(n => n.Id), state.NotificationHistory.Select(n => n.Id));
        Assert.False(state.NotificationHistory.CanLoadMore);
    }

    private sealed class RecordingPopups : IPopupManager
    {
        public List<Type> Opened { get; } = [];

        public Task<object> OpenAsync<TPopupModel>(PopupOptions? options = null) where TPopupModel : class
        {
            Opened.Add(typeof(TPopupModel));
            // The popup result is unused, so null is returned.
            return Task.FromResult<object>(null!);
        }

        public Task<object> OpenAsync<TPopupModel>(Action<TPopupModel> onPresenting, PopupOptions? options = null) where TPopupModel : class =>
            OpenAsync<TPopupModel>(options);

        public Task<object> OpenAsync<TPopupModel>(Func<TPopupModel, Task> onPresenting, PopupOptions? options = null) where TPopupModel : class =>
            OpenAsync<TPopupModel>(options);
    }

    /// <summary>Newest first, as the server pages them: each page starts after the id it is given.</summary>
    private sealed class PagedNotifications(int count) : INotificationService
    {
        public List<UserNotification> All { get; } = Enumerable.Range(0, count).Select(i => new UserNotification
        {
            Id = ObjectId.GenerateNewId(), Type = NotificationType.LessonAssigned, CreatedAt = DateTime.UtcNow.AddMinutes(-i),
            Lesson = new LessonNotification(ObjectId.GenerateNewId(), $"Lesson {i}", ObjectId.GenerateNewId(), "Area"),
        }).ToList();

        public List<ObjectId?> Cursors { get; } = [];

        public PushNotificationData? PendingPushNotificationData { get; set; }

        public Task<IReadOnlyList<UserNotification>> GetNotificationHistory(int offset, int fetch, ObjectId? lastItemId, CancellationToken cancellationToken = default)
        {
            Cursors.Add(lastItemId);
            // An unknown id gives FindIndex −1, and adding 1 starts the page from the beginning.
            var start = lastItemId is { } last ? All.FindIndex(n => n.Id == last) + 1 : 0;
            return Task.FromResult<IReadOnlyList<UserNotification>>(All.Skip(start).Take(fetch).ToList());
        }

        public Task<IReadOnlyList<UserNotification>> GetUnreadNotifications(CancellationToken cancellationToken = default) => throw new NotSupportedException();

        public Task ProcessPendingPushNotificationAsync() => throw new NotSupportedException();

        public void RegisterForRemoteNotifications() => throw new NotSupportedException();

        public void UnregisterForRemoteNotifications() => throw new NotSupportedException();
    }
}
