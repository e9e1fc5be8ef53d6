using System.Net;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models.Common;
using IxtaTra.Client.Requests.UserProfile;

namespace IxtaTra.Client.JobTests;

public sealed class AccountJobTests : StandInTests
{
    [Fact]
    public async Task LogsInAndReadsTheCurrentUser()
    {
        var user = await new AuthClient(await LogInAsync()).GetUserInfoAsync();

        Assert.Equal((ParentId, "Alex Rivera", "Sunrise Family Services"), (user.Id, user.FullName, user.Organization!.Name));
    }

    /// <summary>
    /// Rows: a wrong or empty password gives WrongCredentials, a staff account gives NotParentEmail
    /// and an unknown name gives InvalidUser.
    /// </summary>
    [Theory]
    [InlineData("alex", "wrong-password", "WrongCredentials")]
    [InlineData("jordan", "", "WrongCredentials")]
    [InlineData("dr.hale", "Staff1234", "NotParentEmail")]
    [InlineData("nobody", "Parent123", "InvalidUser")]
    public async Task RefusesLogin(string username, string password, string errorName)
    {
        var error = await Assert.ThrowsAsync<ApiException>(() => LogInAsync(username, password));

        Assert.Equal(errorName, error.ErrorName);
    }

    [Fact]
    public async Task RefreshesAnExpiredTokenOnceAndRepeatsTheCall()
    {
        var connector = await LogInAsync();
        var expired = connector.Tokens.GetAuthToken();
        // Sixteen minutes on, the call still succeeds, after exactly one refresh and with a new
        // access token.
        Clock.Offset = TimeSpan.FromMinutes(16);

        var user = await new AuthClient(connector).GetUserInfoAsync();

        Assert.Equal((ParentId, 1), (user.Id, connector.Refreshes));
        Assert.NotEqual(expired, connector.Tokens.GetAuthToken());
    }

    [Fact]
    public async Task FailsTheCallWhenTheRefreshIsRefused()
    {
        var connector = await LogInAsync();
        // Thirty-one days on, the refresh is refused: the call fails with 401 and Refreshes stays
        // at 0.
        Clock.Offset = TimeSpan.FromDays(31);

        var error = await Assert.ThrowsAsync<ApiException>(() => new AuthClient(connector).GetUserInfoAsync());

        Assert.Equal((HttpStatusCode.Unauthorized, 0), (error.StatusCode, connector.Refreshes));
    }

    [Fact]
    public async Task ResetsAForgottenPassword()
    {
        var auth = new AuthClient(Connector());
        await auth.ForgotPasswordAsync(new ForgotPasswordRequest("alex@example.org"));

        // A made-up code is refused with InvalidCode before the real one is used.
        var wrong = await Assert.ThrowsAsync<ApiException>(() =>
            auth.ForgotPasswordVerifyAsync("000000x", new ForgotPasswordVerifyRequest("alex@example.org", "NewSecret42")));
        await auth.ForgotPasswordVerifyAsync(LastCodeSentTo("alex@example.org"), new ForgotPasswordVerifyRequest("alex@example.org", "NewSecret42"));

        Assert.Equal("InvalidCode", wrong.ErrorName);
        await LogInAsync("alex", "NewSecret42");
    }

    [Fact]
    public async Task SetsUpAFirstTimeAccount()
    {
        var users = new UserClient(Connector());
        await users.VerifyAccountEmailAsync(new VerifyAccountEmailRequest("jordan@example.org"));
        var code = LastCodeSentTo("jordan@example.org");

        var wrong = await Assert.ThrowsAsync<ApiException>(() =>
            users.VerifyAccountPasscodeAsync(new VerifyAccountPasscodeRequest("jordan@example.org", "x" + code)));
        await users.VerifyAccountPasscodeAsync(new VerifyAccountPasscodeRequest("jordan@example.org", code));
        // The same code serves both for verification and for activation.
        await users.ActivateAccountAsync(new ActivateAccountRequest("jordan@example.org", code, "Jordan2025"));

        Assert.Equal("InvalidPasscode", wrong.ErrorName);
        await LogInAsync("jordan@example.org", "Jordan2025");
    }

    [Fact]
    public async Task OnboardsAnAccountWithoutEmail()
    {
        var connector = await LogInAsync("casey.m", "Onboard123");
        var users = new UserClient(connector);

        await users.OnboardAccountAsync(new OnboardUserRequest("casey@example.org", ""));
        var code = LastCodeSentTo("casey@example.org");
        await users.VerifyAccountPasscodeAsync(new VerifyAccountPasscodeRequest("casey@example.org", code));
        await users.ActivateAccountAsync(new ActivateAccountRequest("casey@example.org", code, "Casey2025"));

        Assert.Equal("casey@example.org", (await new AuthClient(connector).GetUserInfoAsync()).Email);
        await LogInAsync("casey@example.org", "Casey2025");
    }

    [Fact]
    public async Task EditsTheProfileSettingsAndPassword()
    {
        var connector = await LogInAsync();
        var users = new UserClient(connector);
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.png");
        byte[] bytes = [137, 80, 78, 71, 13, 10, 26, 10, 1, 2, 3];
        await File.WriteAllBytesAsync(path, bytes);

        // The uploaded file id becomes the avatar, and the bytes served at the avatar URL are
        // compared with those written.
        var upload = await new FileClient(connector).UploadFileAsync(new FileUploadRequest([new FileUploadInfo(path, "avatar.png")]));
        var user = await users.UpdateUserInfoAsync(new UpdateUserInfoRequest("Alexis", "Rivera", null, upload.Id.ToString(), "+1 555 0199", "she/her"));
        var settings = await users.UpdatePushNotificationSettingsAsync(new UpdatePushNotificationSettingsRequest(false, true));
        var providers = await users.GetAssociatedProvidersAsync(ParentId);
        await users.ChangePasswordAsync(ParentId, new ChangePasswordRequest("Parent123", "Changed99"));
        // After the change, the old password is refused with InvalidOldPassword.
        var wrong = await Assert.ThrowsAsync<ApiException>(() => users.ChangePasswordAsync(ParentId, new ChangePasswordRequest("Parent123", "Other999")));

        Assert.Equal("Alexis Rivera", user.FullName);
        Assert.Equal(bytes, await new HttpClient().GetByteArrayAsync(user.Avatar!.Url));
        Assert.Equal(new PushNotificationSettings(false, true), settings.PushNotificationSettings);
        Assert.Equal(["Morgan Hale", "Sam Patel"], providers.Select(p => p.FullName));
        Assert.Equal("InvalidOldPassword", wrong.ErrorName);
        await LogInAsync("alex", "Changed99");
        File.Delete(path);
    }
}
