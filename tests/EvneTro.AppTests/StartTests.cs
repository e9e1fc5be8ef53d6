using EvneTro.Core.Models;
using EvneTro.PageModels.Login;
using EvneTro.Pages;
using EvneTro.States;
using Microsoft.Extensions.DependencyInjection;

namespace EvneTro.AppTests;

public class StartTests : RunningApp
{
    [Fact]
    public async Task WithoutStoredTokensTheLoginPageShows()
    {
        var page = await WaitForPageAsync<LoginPage>();

        Assert.IsType<LoginPageModel>(page.BindingContext);
    }

    [Fact]
    public async Task AfterLoginTheTabsShowWithTheJournalSynced()
    {
        var model = (LoginPageModel)(await WaitForPageAsync<LoginPage>()).BindingContext;

        await OnMainThreadAsync(() =>
        {
            model.LogoLongTappedCommand.Execute(null);
            model.SetEnvironmentCommand.Execute(CareEnvironment.Local);
            model.LoginViewModel.EmailOrUsername = "alex";
            model.LoginViewModel.Password = "Parent123";
            return model.LoginCommand.ExecuteAsync(null);
        });

        await WaitForPageAsync<HomePage>();
        var alex = Store.Users.Single(u => u.Username == "alex");
        var expected = Store.Entries.Where(e => e.OwnerId == alex.Id && e.DeletedAt is null).Select(e => e.Id).Order();
        var synced = App.Services.GetRequiredService<IJournalState>().JournalEntries.Select(e => e.Entry.Id.ToString()).Order();
        Assert.Equal(expected, synced);
    }
}
