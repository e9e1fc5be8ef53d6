using CareApi;
using EvneTro.Client;
using EvneTro.Models;
using EvneTro.Models.UserProfile;
using EvneTro.Services;
using EvneTro.ViewModels;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Interfaces;
using IxtaTra.Client.Requests.UserProfile;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using IxtaTra.Client;
using Sentry;
using Sentry.Extensibility;

namespace EvneTro.Tests;

public sealed class AccountRulesTests : DataFolder, IAsyncLifetime
{
    private WebApplication _server = null!;
    private ServiceProvider _services = null!;

    public async Task InitializeAsync()
    {
        _server = CareApiServer.Create(["--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning"]);
        await _server.StartAsync();
        // Urls holds the bound address only after StartAsync, since port 0 lets the system choose
        // a free one.
        Environment.SetEnvironmentVariable("CARE_API_URL", _server.Urls.First());
        _services = new ServiceCollection()
            .AddSingleton<ISecureStorage, MemorySecureStorage>()
            .AddSingleton<ILocalStorage, LocalStorage>()
            .AddSingleton<IHub>(HubAdapter.Instance)
            .AddSingleton<IObservabilityService, ObservabilityService>()
            .AddSingleton<ICareEnvironmentService, CareEnvironmentService>()
            .AddSingleton<ITokensService, CareTokensService>()
            .AddSingleton(TimeProvider.System)
            .AddSingleton<IApiConnector, CareApiMobileConnector>()
            .AddSingleton<IAuthClient, AuthClient>()
            .AddSingleton<IUserClient, UserClient>()
            .AddSingleton<IAuthenticationService, AuthenticationService>()
            .AddSingleton<IAccountService, AccountService>()
            .BuildServiceProvider();
    }

    public async Task DisposeAsync()
    {
        Environment.SetEnvironmentVariable("CARE_API_URL", null);
        await _services.DisposeAsync();
        await _server.DisposeAsync();
    }

    /// <summary>
    /// The first row passes, and each later row breaks one thing: seven characters, no capital, no
    /// small letter, no digit, no symbol, no confirmation, a change without the current password,
    /// and last a change with it, which passes. The confirmation "x" differs from the password yet
    /// passes, so here only its presence counts.
    /// </summary>
    [Theory]
    [InlineData("Abcdef1!", "x", "", false, true)]
    [InlineData("Abcde1!", "x", "", false, false)]
    [InlineData("abcdef1!", "x", "", false, false)]
    [InlineData("ABCDEF1!", "x", "", false, false)]
    [InlineData("Abcdefg!", "x", "", false, false)]
    [InlineData("Abcdefg1", "x", "", false, false)]
    [InlineData("Abcdef1!", "", "", false, false)]
    [InlineData("Abcdef1!", "x", "", true, false)]
    [InlineData("Abcdef1!", "x", "old", true, true)]
    public void PasswordMeetsEveryRuleAndNeedsTheConfirmationAndTheCurrentOneWhenChanging(
        string password, string confirm, string current, bool changing, bool accepted)
    {
        var rules = new PasswordViewModel
        {
            CheckForCurrentPassword = changing,
            Password = password,
            ConfirmPassword = confirm,
            CurrentPassword = current,
        };

        Assert.Equal(accepted, rules.CanTrySetupPassword);
    }

    [Fact]
    public void EditingAPasswordClearsItsFieldsErrors()
    {
        var rules = new PasswordViewModel
        {
            CurrentPasswordErrorMessage = "wrong",
            NewPasswordErrorMessage = "weak",
            ConfirmNewPasswordErrorMessage = "differs",
        };

        // Editing the confirmation clears the new and confirm errors but keeps the current one's;
        // editing the current password then clears that too.
        rules.ConfirmPassword = "a";
        Assert.Equal(("wrong", "", ""), (rules.CurrentPasswordErrorMessage, rules.NewPasswordErrorMessage, rules.ConfirmNewPasswordErrorMessage));
        rules.CurrentPassword = "b";
        Assert.Empty(rules.CurrentPasswordErrorMessage);
    }

    [Fact]
    public async Task TheServersRefusalsBecomeTheResultsThePagesShow()
    {
        var auth = _services.GetRequiredService<IAuthenticationService>();
        var account = _services.GetRequiredService<IAccountService>();

        // Per the expected results, the four addresses are an unknown user, a role the reset
        // refuses, an inactive account and an active one.
        Assert.Equal(ForgotPasswordResult.InvalidEmail, await auth.ForgotPasswordAsync("nobody@example.org"));
        Assert.Equal(ForgotPasswordResult.InvalidRole, await auth.ForgotPasswordAsync("morgan.hale@example.org"));
        Assert.Equal(ForgotPasswordResult.InactiveEmail, await auth.ForgotPasswordAsync("jordan@example.org"));
        Assert.Equal(ForgotPasswordResult.Success, await auth.ForgotPasswordAsync("alex@example.org"));
        var code = _server.Services.GetRequiredService<Store>().Outbox.Last().Code;
        Assert.Equal(ForgotPasswordVerifyResult.InvalidCode,
            await auth.ForgotPasswordVerifyAsync(code == "000000" ? "000001" : "000000", new ForgotPasswordVerifyRequest("alex@example.org", "Alex-New-42")));
        Assert.Equal(ForgotPasswordVerifyResult.InvalidPassword,
            await auth.ForgotPasswordVerifyAsync(code, new ForgotPasswordVerifyRequest("alex@example.org", "short")));

        Assert.Equal(VerifyAccountEmailResult.Success, await account.VerifyAccountEmailAsync("jordan@example.org"));
        Assert.Equal(VerifyAccountPasscodeResult.InvalidPasscode, await account.VerifyAccountPasscodeAsync("jordan@example.org", "x"));
        // A bad code is refused for the inactive account, while the active one gets
        // AccountAlreadyActive whatever its code.
        Assert.Equal(SetupPasswordResult.CodeInvalid, await account.ActivateAccountAsync(new ActivateAccountRequest("jordan@example.org", "x", "Jordan-2024")));
        Assert.Equal(SetupPasswordResult.AccountAlreadyActive, await account.ActivateAccountAsync(new ActivateAccountRequest("alex@example.org", "x", "Alex-New-42")));

        await _server.StopAsync();
        Assert.Equal(ForgotPasswordResult.NetworkError, await auth.ForgotPasswordAsync("alex@example.org"));
    }
}
