/*
 * Drives the running app's account flows from its pages and page models: login, first-time
 * password setup with a mailed passcode, password reset, email verification after login, password
 * change, logout, expired sessions, token refresh and the environment picker. Each test waits for
 * a page with WaitForPageAsync, reads its BindingContext as the page model, changes the model or
 * fires a command inside OnMainThreadAsync, and then checks secure storage, local storage,
 * services from App.Services, and Store's users and outbox. The helpers build on one another:
 * ChangePasswordAsync opens the profile, advances Clock and ends in SetPasswordAsync, and
 * EnterMailedPasscodeAsync reads the code from Store.Outbox. Clock.Advance ages sessions, codes
 * and tokens without real waiting.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Behaviors;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;
using EvneTro.Controls.Passcode;
using EvneTro.Core.Models;
using EvneTro.Extensions;
using EvneTro.I18n;
using EvneTro.PageModels.Login;
using EvneTro.PageModels.UserProfile;
using EvneTro.Pages;
using EvneTro.Pages.UserProfile;
using EvneTro.Services;
using EvneTro.States;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Nalu;

namespace EvneTro.AppTests;

public class AccountJobTests : RunningApp
{
    /// <summary>
    /// These texts are compared exactly with what the app shows, so any change to the app's wording
    /// must be made here too.
    /// </summary>
    private const string AlreadySetUp = "Credentials were already setup for this email. Please log in or reset your password.";
    private const string CodeNotValid = "The verification code is not valid anymore. Please request a new one.";

    [Fact]
    public async Task LoginOpensTheTabsWithTheUserAndAWrongPasswordMarksThePasswordField()
    {
        var page = await WaitForPageAsync<LoginPage>();
        var login = (LoginPageModel)page.BindingContext;
        // The button is found as the DXButton bound to LoginCommand, so the test uses the control
        // a user would tap, with its enabled state, and not just the command.
        var button = page.GetVisualTreeDescendants().OfType<DXButton>().Single(b => b.Command == login.LoginCommand);
        var fields = page.GetVisualTreeDescendants().OfType<TextEdit>().ToList();
        // Completing the username field should move focus to the password box. The button stays
        // disabled because no password has been typed yet.
        await OnMainThreadAsync(() =>
        {
            login.LoginViewModel.EmailOrUsername = "alex";
            fields.Single(f => f.AutomationId == "EmailOrUsername").SendCompleted();
        });
        Assert.False(button.IsEnabled);
        Assert.True(fields.OfType<PasswordEdit>().Single().IsFocused);

        await OnMainThreadAsync(() =>
        {
            // "Parent12" is the stored "Parent123" without its last character, so the login is
            // refused.
            login.LoginViewModel.Password = "Parent12";
            button.SendClicked();
            return Task.CompletedTask;
        });
        // The error appears only after the login call returns, so the test polls until the message
        // is no longer empty.
        await WaitUntilAsync(() => login.LoginViewModel.ErrorMessage.Length > 0);
        Assert.Equal("Incorrect email/username or password", login.LoginViewModel.ErrorMessage);
        // Changing the password must clear the error. The assertion on the next line runs right
        // after that edit.
        await OnMainThreadAsync(() => login.LoginViewModel.Password = "Parent123");
        Assert.Empty(login.LoginViewModel.ErrorMessage);

        // Logging in by email still resolves to the user named alex. The test also checks that a
        // refresh token was stored.
        await LoginAsync("alex@example.org");
        Assert.NotNull(await Device.SecureStorage.GetAsync("RefreshToken"));
        Assert.Equal("alex", App.Services.GetRequiredService<IAuthenticationService>().CurrentUser.Username);
        // GetEnumFlags returns LoginState.None when the key is missing, so a login that never
        // records its state fails this check.
        Assert.Equal(LoginState.Completed, App.Services.GetRequiredService<ILocalStorage>().GetEnumFlags("LoginState", LoginState.None));
    }

    [Fact]
    public async Task FirstTimeUserSetsUpAPasswordWithTheMailedPasscodeAndLogsInWithIt()
    {
        // The flow starts from the login page's setup link and continues on the email verification
        // page.
        var login = await ModelOfAsync<LoginPage, LoginPageModel>();
        await OnMainThreadAsync(() => login.SetupCredentialsCommand.ExecuteAsync(null));
        var verify = await ModelOfAsync<VerifyEmailPage, VerifyEmailPageModel>();
        // Three addresses that must each be refused with their own message. Only the address that
        // already has credentials sets IsAlreadySetup, and CanVerifyEmail must stay false in every
        // case.
        foreach (var (email, message, alreadySetUp) in new[]
                 {
                     ("alex@example.org", AlreadySetUp, true),
                     ("morgan.hale@example.org", Texts.NotParentEmail, false),
                     ("nobody@example.org", Texts.EmailNotValid, false),
                 })
        {
            await OnMainThreadAsync(() => VerifyEmailAsync(verify, email));
            // Comparing the three values as one tuple makes a failure report all of them together.
            Assert.Equal((message, alreadySetUp, false), (verify.ValidationErrorMessage, verify.IsAlreadySetup, verify.CanVerifyEmail));
        }

        // This address passes verification, so a passcode is mailed to it, and that code is
        // entered next.
        await OnMainThreadAsync(() => VerifyEmailAsync(verify, "jordan@example.org"));
        await EnterMailedPasscodeAsync("jordan@example.org");
        await SetPasswordAsync("Jordan-2024");
        var success = await ModelOfAsync<AccountSetupSuccessPage, AccountSetupSuccessPageModel>();
        await OnMainThreadAsync(() => success.ContinueToLoginCommand.ExecuteAsync(null));

        // After ContinueToLogin, the login page must show the new account's email already filled
        // in.
        login = await ModelOfAsync<LoginPage, LoginPageModel>();
        Assert.Equal("jordan@example.org", login.LoginViewModel.EmailOrUsername);
        await LoginAsync("jordan@example.org", "Jordan-2024");
    }

    [Fact]
    public async Task ForgottenPasswordIsResetWithTheMailedCodeAndAWrongOrExpiredCodeIsRefused()
    {
        // Three passes through forgot-password: a wrong code, the right code entered 11 minutes
        // later, and the right code entered at once. Only the last pass may change the password.
        foreach (var (attempt, wait) in new[] { ("wrong", TimeSpan.Zero), ("expired", TimeSpan.FromMinutes(11)), ("good", TimeSpan.Zero) })
        {
            var login = await ModelOfAsync<LoginPage, LoginPageModel>();
            await OnMainThreadAsync(() => login.ForgotPasswordCommand.ExecuteAsync(null));
            var forgot = await ModelOfAsync<ForgotPasswordPage, ForgotPasswordPageModel>();
            await OnMainThreadAsync(() =>
            {
                forgot.Email = "alex@example.org";
                return forgot.VerifyForgotPasswordCodeCommand.ExecuteAsync(null);
            });
            // The clock moves after the code is mailed and before it is typed, so in the "expired"
            // pass it is the code that has aged.
            Clock.Advance(wait);
            await EnterMailedPasscodeAsync("alex@example.org", wrong: attempt == "wrong");
            await SetPasswordAsync("Alex-Reset-1");
            // For a refused code, the snackbar must show CodeNotValid and the stored password must
            // still be "Parent123". One page is popped so the next pass can wait for the login
            // page again.
            if (attempt != "good")
            {
                await WaitUntilAsync(() => Snackbar.Visible.Any(s => s.Text == CodeNotValid));
                Assert.Equal("Parent123", Store.Users.Single(u => u.Username == "alex").Password);
                await OnMainThreadAsync(() => Navigation().GoToAsync(Nalu.Navigation.Relative().Pop()));
            }
        }

        // Only the "good" pass reaches the success page, so it is awaited after the loop.
        var success = await ModelOfAsync<AccountSetupSuccessPage, AccountSetupSuccessPageModel>();
        await OnMainThreadAsync(() => success.ContinueToLoginCommand.ExecuteAsync(null));
        var welcome = await ModelOfAsync<LoginPage, LoginPageModel>();
        // A returning user sees "Welcome back", no setup-account link, and their email filled in.
        Assert.Equal(("Welcome back", false, "alex@example.org"),
            (welcome.WelcomeMessage, welcome.ShowSetupAccountLink, welcome.LoginViewModel.EmailOrUsername));
        // Logging in by username with the new password proves the reset was saved.
        await LoginAsync("alex", "Alex-Reset-1");
    }

    [Fact]
    public async Task UserWithoutEmailVerifiesOneAfterLoginAndCancellingLogsOut()
    {
        // casey.m has no email in Store here, so the login stops at email verification. Cancelling
        // there must log the user out and remove the access token.
        await SubmitLoginAsync("casey.m", "Onboard123");
        var verify = await ModelOfAsync<VerifyEmailPage, VerifyEmailPageModel>();
        await OnMainThreadAsync(() => verify.CancelCommand.ExecuteAsync(null));
        await WaitForPageAsync<LoginPage>();
        Assert.Null(await Device.SecureStorage.GetAsync("AuthToken"));

        // The second attempt verifies an email, goes through the onboarding success page to the
        // home page, and the address is saved to the user in Store.
        await SubmitLoginAsync("casey.m", "Onboard123");
        verify = await ModelOfAsync<VerifyEmailPage, VerifyEmailPageModel>();
        await OnMainThreadAsync(() => VerifyEmailAsync(verify, "casey@example.org"));
        await EnterMailedPasscodeAsync("casey@example.org");
        var success = await ModelOfAsync<OnboardingSuccessPage, OnboardingSuccessPageModel>();
        await OnMainThreadAsync(() => success.ContinueToLoginProcessCommand.ExecuteAsync(null));

        await WaitForPageAsync<HomePage>();
        Assert.Equal("casey@example.org", Store.Users.Single(u => u.Username == "casey.m").Email);
    }

    [Fact]
    public async Task ChangingThePasswordChecksTheCurrentOne()
    {
        await LoginAsync();
        // "Parent12" is the wrong current password, so the save must fail with an error on the
        // current-password field.
        await ChangePasswordAsync("Parent12", "Alex-New-42");
        var setup = await ModelOfAsync<SetupPasswordPage, SetupPasswordPageModel>();
        await WaitUntilAsync(() => setup.PasswordViewModel.CurrentPasswordErrorMessage.Length > 0);
        Assert.Equal("Current password is incorrect", setup.PasswordViewModel.CurrentPasswordErrorMessage);

        // Only the current password is corrected. The new password typed by the helper is still in
        // the fields when the command runs again.
        await OnMainThreadAsync(() => setup.PasswordViewModel.CurrentPassword = "Parent123");
        await OnMainThreadAsync(() => setup.SetupPasswordCommand.ExecuteAsync(null));
        await WaitForPageAsync<ProfilePage>();
        Assert.Equal("Alex-New-42", Store.Users.Single(u => u.Username == "alex").Password);
    }

    [Fact]
    public async Task LogoutClearsTheTokensAndTheNextUserSeesOnlyTheirOwnJournal()
    {
        await LoginAsync();
        // The signed-in user must start with a non-empty journal, which the later checks compare
        // against.
        var journal = App.Services.GetRequiredService<IJournalState>().JournalEntries;
        Assert.NotEmpty(journal);
        var profile = await OpenProfileAsync();
        await OnMainThreadAsync(() => profile.LogoutCommand.ExecuteAsync(null));
        await WaitForPageAsync<LoginPage>();
        Assert.Null(await Device.SecureStorage.GetAsync("AuthToken"));

        // Giving casey.m an email directly in Store keeps this login from stopping at the email
        // verification that the test above goes through.
        Store.Users.Single(u => u.Username == "casey.m").Email = "casey@example.org";
        await LoginAsync("casey.m", "Onboard123");
        // An empty journal for the second user shows that no entry from the first user is left in
        // shared state.
        Assert.Empty(App.Services.GetRequiredService<IJournalState>().JournalEntries);

        // Back to the first user: the whole of their journal downloads again, not only what changed since the last download.
        profile = await OpenProfileAsync();
        await OnMainThreadAsync(() => profile.LogoutCommand.ExecuteAsync(null));
        await WaitForPageAsync<LoginPage>();
        await LoginAsync();
        // Two entries is the first user's full journal in Store.
        Assert.Equal(2, App.Services.GetRequiredService<IJournalState>().JournalEntries.Count);
    }

    [Fact]
    public async Task ExpiredSessionAsksForThePasswordAgainOrLogsOut()
    {
        await LoginAsync();
        // Ageing the session by 31 days before the save sends the user to the expired-session
        // page, with their email filled in.
        await ChangePasswordAsync("Parent123", "Alex-New-42", sessionAge: TimeSpan.FromDays(31));
        var expired = await ModelOfAsync<ExpiredSessionPage, ExpiredSessionPageModel>();
        Assert.Equal("alex@example.org", expired.LoginViewModel.EmailOrUsername);
        await OnMainThreadAsync(() =>
        {
            expired.LoginViewModel.Password = "Parent123";
            return expired.LoginCommand.ExecuteAsync(null);
        });
        // After entering the password again, the user is back on the setup page. Its fields still
        // hold the new password, so running the command once more completes the change.
        var setup = await ModelOfAsync<SetupPasswordPage, SetupPasswordPageModel>();
        await OnMainThreadAsync(() => setup.SetupPasswordCommand.ExecuteAsync(null));
        await WaitForPageAsync<ProfilePage>();
        Assert.Equal("Alex-New-42", Store.Users.Single(u => u.Username == "alex").Password);

        // On the second expiry the user logs out instead, and the refresh token must be removed.
        await ChangePasswordAsync("Alex-New-42", "Alex-New-43", sessionAge: TimeSpan.FromDays(31));
        expired = await ModelOfAsync<ExpiredSessionPage, ExpiredSessionPageModel>();
        await OnMainThreadAsync(() => expired.LogoutCommand.ExecuteAsync(null));
        await WaitForPageAsync<LoginPage>();
        Assert.Null(await Device.SecureStorage.GetAsync("RefreshToken"));
    }

    [Fact]
    public async Task AnExpiredAccessTokenIsRefreshedAndTheCallRepeated()
    {
        await LoginAsync();
        var token = await Device.SecureStorage.GetAsync("AuthToken");
        // Sixteen minutes is enough for the access token to need a refresh. The change must still
        // succeed, and the stored AuthToken must be a new one.
        Clock.Advance(TimeSpan.FromMinutes(16));

        await ChangePasswordAsync("Parent123", "Alex-New-42");
        await WaitForPageAsync<ProfilePage>();
        Assert.Equal("Alex-New-42", Store.Users.Single(u => u.Username == "alex").Password);
        Assert.NotEqual(token, await Device.SecureStorage.GetAsync("AuthToken"));
    }

    [Fact]
    public async Task EnvironmentPickedOnTheLoginPageIsKeptAcrossARestartAndPointsTheClient()
    {
        // Development's address is a fixed one that no test may call: the environment is checked, not the network.
        await PickEnvironmentAsync(CareEnvironment.Development, longPress: true);

        // The environment must survive a restart. It is set back to Local before logging in, so
        // the login never goes to the Development address.
        await RestartAsync();
        var login = await ModelOfAsync<LoginPage, LoginPageModel>();
        Assert.Equal(CareEnvironment.Dev, login.CareEnvironmentService.CurrentEnvironment);
        await PickEnvironmentAsync(CareEnvironment.Local, longPress: false);
        await LoginAsync();
    }

    /// <summary>
    /// The page's BindingContext is cast straight to TModel, so a page bound to another model
    /// throws InvalidCastException.
    /// </summary>
    private async Task<TModel> ModelOfAsync<TPage, TModel>() where TPage : Page =>
        (TModel)(await WaitForPageAsync<TPage>()).BindingContext;

    private INavigationService Navigation() => App.Services.GetRequiredService<INavigationService>();

    /// <summary>
    /// The condition is checked on the main thread every 50 ms. After 800 tries, about 40 seconds
    /// (800 × 50 ms) plus the time the checks take, the test fails.
    /// </summary>
    private async Task WaitUntilAsync(Func<bool> condition)
    {
        for (var tries = 0; !await OnMainThreadAsync(condition); tries++)
        {
            Assert.True(tries < 800, "The awaited state never came.");
            await Task.Delay(50);
        }
    }

    /// <summary>
    /// This only fills in the credentials and runs LoginCommand. It waits for no page afterwards,
    /// so the caller decides which page the login should lead to.
    /// </summary>
    private async Task SubmitLoginAsync(string username, string password)
    {
        var login = await ModelOfAsync<LoginPage, LoginPageModel>();
        await OnMainThreadAsync(() =>
        {
            login.LoginViewModel.EmailOrUsername = username;
            login.LoginViewModel.Password = password;
            return login.LoginCommand.ExecuteAsync(null);
        });
    }

    /// <summary>
    /// This sets a bound property and runs a command. Callers wrap it in OnMainThreadAsync.
    /// </summary>
    private static Task VerifyEmailAsync(VerifyEmailPageModel verify, string email)
    {
        verify.Email = email;
        return verify.VerifyUserEmailCommand.ExecuteAsync(null);
    }

    /// <summary>Types the code one digit a box, each into the box that has the focus after the first, and presses Continue.</summary>
    private async Task EnterMailedPasscodeAsync(string email, bool wrong = false)
    {
        var page = await WaitForPageAsync<VerifyPasscodePage>();
        // Last picks the newest mail to that address, so a code sent again takes the place of an
        // older one. If nothing was mailed to the address, this throws.
        var code = Store.Outbox.Last(m => m.To == email).Code;
        // The wrong code is "000000", or "000001" when the real code happens to be "000000", so it
        // always differs from the real one. For example, a mailed "483920" gives a typed "000000".
        var typed = wrong ? (code == "000000" ? "000001" : "000000") : code;
        await OnMainThreadAsync(() =>
        {
            var boxes = page.GetVisualTreeDescendants().OfType<PasscodeEntry>().ToList();
            // Only the first box is filled directly. Each later digit goes into whichever box has
            // the focus, so Single throws if focus does not move on to exactly one box.
            boxes[0].Text = typed[..1];
            foreach (var digit in typed[1..])
                boxes.Single(box => box.IsFocused).Text = digit.ToString();
            Assert.Equal(typed, ((VerifyPasscodePageModel)page.BindingContext).Passcode);
            var verify = page.GetVisualTreeDescendants().OfType<DXButton>().Single(b => b.AutomationId == "VerifyPasscode");
            Assert.True(verify.IsEnabled);
            verify.SendClicked();
        });
    }

    private async Task SetPasswordAsync(string password, string? current = null)
    {
        var setup = await ModelOfAsync<SetupPasswordPage, SetupPasswordPageModel>();
        await OnMainThreadAsync(() =>
        {
            // Every field is set, even an empty current password, so values left from an earlier
            // attempt cannot leak into this one.
            setup.PasswordViewModel.CurrentPassword = current ?? string.Empty;
            setup.PasswordViewModel.Password = password;
            setup.PasswordViewModel.ConfirmPassword = password;
            // The fields must count as valid before the command runs. Otherwise the command would
            // be tested in a state the UI does not allow.
            Assert.True(setup.PasswordViewModel.CanTrySetupPassword);
            return setup.SetupPasswordCommand.ExecuteAsync(null);
        });
    }

    private async Task<ProfilePageModel> OpenProfileAsync()
    {
        // The profile tab is reached through GoToTabAsync, and its model is read from the page's
        // BindingContext.
        return (ProfilePageModel)(await GoToTabAsync<ProfilePage>()).BindingContext;
    }

    /// <summary>Changes the password from the profile; the session has grown sessionAge older when the user saves.</summary>
    private async Task ChangePasswordAsync(string current, string password, TimeSpan sessionAge = default)
    {
        // The clock moves after the setup page is shown and before the save. The default of zero
        // leaves the clock where it was.
        var profile = await OpenProfileAsync();
        await OnMainThreadAsync(() => profile.ChangePasswordCommand.ExecuteAsync(null));
        await ModelOfAsync<SetupPasswordPage, SetupPasswordPageModel>();
        Clock.Advance(sessionAge);
        await SetPasswordAsync(password, current);
    }

    private async Task PickEnvironmentAsync(CareEnvironment environment, bool longPress)
    {
        var page = await WaitForPageAsync<LoginPage>();
        var sheet = page.GetVisualTreeDescendants().OfType<DeveloperBottomSheet>().Single();
        await OnMainThreadAsync(() =>
        {
            // The first Image in the login page's tree is taken as the logo that carries the
            // TouchBehavior. Either a long press or a tap must open the sheet half-expanded.
            var logo = page.GetVisualTreeDescendants().OfType<Image>().First().Behaviors.OfType<TouchBehavior>().Single();
            if (longPress)
                logo.SendLongPressed();
            else
                logo.SendTapped();
            Assert.Equal(BottomSheetState.HalfExpanded, sheet.State);
            // The environment's button is found through Equals on its boxed CommandParameter,
            // because == on object would compare references.
            sheet.GetVisualTreeDescendants().OfType<DXButton>().Single(b => Equals(b.CommandParameter, environment)).SendClicked();
            return Task.CompletedTask;
        });
        // Picking an environment must close the sheet.
        Assert.Equal(BottomSheetState.Hidden, sheet.State);
    }
}
