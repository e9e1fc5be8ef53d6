/*
 * Covers notification paging and read state, device registration, the app version check and error
 * reporting against the local care API server. Each test logs in, makes its calls and asserts on
 * the replies, and the last test also reads the server's Store directly.
 */
using System.Net;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models.Notifications;
using IxtaTra.Client.Requests;
using MongoDB.Bson;

namespace IxtaTra.Client.JobTests;

public sealed class OtherJobTests : StandInTests
{
    [Fact]
    public async Task PagesAndMarksNotifications()
    {
        var notifications = new NotificationClient(await LogInAsync());

        var newest = (await notifications.GetPaginatedAsync(2)).Notifications;
        // The last id of the first page is the cursor for the next page; the three types asserted
        // below show that the two pages together hold three notifications.
        var older = (await notifications.GetPaginatedAsync(2, newest[^1].Id)).Notifications;
        await notifications.MarkReadAsync(newest[0].Id);
        await notifications.MarkUnreadAsync(older[0].Id);
        var unread = (await notifications.GetAllUnreadAsync()).Notifications;
        var read = (await notifications.GetAllReadAsync()).Notifications;

        Assert.Equal([NotificationType.NewJournalComment, NotificationType.ModuleAssigned, NotificationType.LessonAssigned], newest.Concat(older).Select(n => n.Type));
        // Only newest[0] was marked read, and older[0] was explicitly made unread, so the unread
        // list is newest[1] and older[0], in that order.
        Assert.Equal([newest[1].Id, older[0].Id], unread.Select(n => n.Id));
        Assert.Equal(newest[0].Id, Assert.Single(read).Id);
    }

    [Fact]
    public async Task RegistersADeviceOnce()
    {
        var notifications = new NotificationClient(await LogInAsync());
        var device = new RegisterUserDeviceRequest { DeviceToken = "push-token-1", Platform = DevicePlatform.Android };

        await notifications.RegisterUserDeviceAsync(device);
        // Registering the same token and platform a second time is rejected with 409 Conflict.
        var repeated = await Assert.ThrowsAsync<ApiException>(() => notifications.RegisterUserDeviceAsync(device));

        Assert.Equal(HttpStatusCode.Conflict, repeated.StatusCode);
    }

    [Fact]
    public async Task ChecksTheAppVersionAndReportsAnAbandonedJob()
    {
        var connector = await LogInAsync();
        var errorId = ObjectId.GenerateNewId();

        var info = await new AppInfoClient(connector).GetAppInfoAsync();
        await new DeferredProceduresClient(connector).DumpErrorAsync(errorId, new { invocation = "UploadFile", stackTrace = "at Upload()", error = "gone" });

        Assert.Equal(("0.9.0", "1.0.0"), (info.Android.MinimumSupportedVersion, info.Android.LatestVersion));
        // The server files dumps in Store.ErrorDumps under the error id's string form, with the
        // posted object nested under "dump".
        Assert.Equal("gone", Store.ErrorDumps[errorId.ToString()]!["dump"]!["error"]!.GetValue<string>());
    }
}
