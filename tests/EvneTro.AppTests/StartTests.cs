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
        await LoginAsync();

        var alex = Store.Users.Single(u => u.Username == "alex");
        // Only this user's undeleted entries count; both sides become sorted id strings, so order
        // and id type don't matter.
        var expected = Store.Entries.Where(e => e.OwnerId == alex.Id && e.DeletedAt is null).Select(e => e.Id).Order();
        var synced = App.Services.GetRequiredService<IJournalState>().JournalEntries.Select(e => e.Entry.Id.ToString()).Order();
        Assert.Equal(expected, synced);
    }
}
