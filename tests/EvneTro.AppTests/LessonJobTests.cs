/*
 * Drives the running app through the lessons tab with xUnit facts. Each test seeds the shared
 * Store, logs in and opens the tab through OpenLessonsAsync, then acts on real controls found in
 * the visual tree or on page-model commands. Every UI touch is routed through OnMainThreadAsync or
 * RunAsync, and UntilAsync polls a condition on the main thread, failing on any dispatcher fault
 * or after 30 seconds. OpenLessonAsync wraps any action that pushes a LessonPage and waits until
 * its model stops loading, so assertions never read a half-loaded lesson. ShownAsync reduces the
 * current step to one string so a whole walk through a lesson can be compared at once.
 */
using CareApi;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Views;
using DevExpress.Maui.CollectionView;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;
using EvneTro.Controls;
using EvneTro.I18n;
using EvneTro.Models.Lesson;
using EvneTro.PageModels;
using EvneTro.PageModels.Journal;
using EvneTro.PageModels.Lesson;
using EvneTro.PageModels.LessonModule;
using EvneTro.Pages.ContentArea;
using EvneTro.Pages.Journal;
using EvneTro.Pages.Lesson;
using EvneTro.Pages.Lesson.Views;
using EvneTro.Pages.LessonModule;
using EvneTro.ViewModels;
using EvneTro.ViewModels.ContentArea;
using EvneTro.Views.Lesson;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using MongoDB.Bson;
using Nalu;

namespace EvneTro.AppTests;

public class LessonJobTests : RunningApp
{
    /// <summary>
    /// Store ids of two seeded lessons. The tests below show CalmCorner is the four-step "Calm Down
    /// Corner" lesson and BedtimeModule is a module of two lessons.
    /// </summary>
    private const string CalmCorner = "64c000000000000000000004";
    private const string BedtimeModule = "64c000000000000000000005";

    [Fact]
    public async Task AssignedLessonsShowToDoAndCompletedWithProgressAndReloadOnPull()
    {
        // Set before the tab opens so the first load already carries 50, which the lesson's
        // progress bar must render as "50%".
        Store.Lessons.Single(l => l.Id == CalmCorner).CompletionPercentage = 50;
        var (page, model) = await OpenLessonsAsync();

        // Order() makes the check independent of the list's sort; both seeded lessons start in the
        // to-do list.
        Assert.Equal([CalmCorner, BedtimeModule], model.AssignedLessons.TodoLessons.Select(l => l.Id.ToString()).Order());
        // The LessonItem is matched by reference to its view model, so the progress bar checked
        // next belongs to this lesson and not another row.
        var calm = page.GetVisualTreeDescendants().OfType<LessonItem>().First(i => i.BindingContext == model.AssignedLessons.TodoLessons.Single(l => l.Id.ToString() == CalmCorner));
        Assert.Contains(calm.GetVisualTreeDescendants().OfType<LessonProgressBar>().Single().GetVisualTreeDescendants().OfType<Label>(), l => l.Text == "50%");
        Assert.Empty(model.AssignedLessons.CompletedLessons);

        // Changing the store alone does not touch the loaded model; only the pull-to-refresh below
        // reloads and moves the module into the completed list.
        Store.Lessons.Single(l => l.Id == BedtimeModule).FirstCompletedDate = DateTime.UtcNow;
        // The to-do DXCollectionView is picked by its ItemsSource because the page holds several
        // collection views.
        await RunAsync(() => page.GetVisualTreeDescendants().OfType<DXCollectionView>().First(l => l.ItemsSource == model.AssignedLessons.TodoLessons).SendPullToRefresh());

        // The reload runs asynchronously, so the test polls instead of asserting at once.
        await UntilAsync(() => model.AssignedLessons.CompletedLessons.Count == 1);
        Assert.Equal(BedtimeModule, model.AssignedLessons.CompletedLessons.Single().Id.ToString());
    }

    [Fact]
    public async Task BrowseListsTheAreasAndViewAllOpensOneArea()
    {
        var (page, model) = await OpenLessonsAsync();
        // Selecting tab index 1 starts the browse load, and BrowseAreasLoaded signals that it has
        // finished.
        await RunAsync(() => page.GetVisualTreeDescendants().OfType<TabView>().First().SelectedItemIndex = 1);
        await UntilAsync(() => model.BrowseAreasLoaded);

        var areas = model.BrowseAreas.OfType<LessonsContentAreaViewModel>().ToList();
        // The first browse entry is the pending area rather than a content area, and the plain
        // CollectionView's rendered rows must be bound to its lessons in the same order.
        var pending = Assert.IsType<PendingLessonAreaViewModel>(model.BrowseAreas[0]);
        Assert.Equal(pending.Lessons, await OnMainThreadAsync(() => ((IVisualTreeElement)page.GetVisualTreeDescendants().OfType<CollectionView>().Single()).GetVisualChildren().Select(r => ((View)r).BindingContext)));
        Assert.Equal(["Emotional Regulation", "Daily Routines"], areas.Select(a => a.Title));
        // Two lessons in the first area share a title, and exactly one of that area's lessons is
        // marked as assigned by staff.
        Assert.Equal(["Calm Down Corner", "Calm Down Corner", "Naming Feelings"], areas[0].Lessons.Select(l => l.Title).Order());
        Assert.Single(areas[0].Lessons, l => l.IsAssignedByStaff);

        await RunAsync(() =>
        {
            // The View all label is found by its text and its binding context, so the tap targets
            // the second area; executing the recognizer's command with its own parameter stands in
            // for a user tap.
            var viewAll = page.GetVisualTreeDescendants().OfType<Label>().First(l => l.Text == Texts.ViewAll && l.BindingContext == areas[1]).GestureRecognizers.OfType<TapGestureRecognizer>().Single();
            viewAll.Command.Execute(viewAll.CommandParameter);
        });
        var area = (ContentAreaLessonsPageModel)(await WaitForPageAsync<ContentAreaLessonsPage>()).BindingContext;
        await UntilAsync(() => !area.IsLoading);
        Assert.Equal("Daily Routines", area.Title);
        Assert.Equal(["Bedtime Module", "Morning Routine Chart"], area.Lessons.Select(l => l.Title).Order());
    }

    [Fact]
    public async Task SearchFindsLessonsLoadsMoreOnScrollAndCancelClears()
    {
        // Sixteen extra library lessons in one content area plus the seeded "Morning Routine
        // Chart" give 17 matches for "routine"; the first page returns 15, so load-more still has
        // 2 to fetch.
        for (var i = 0; i < 16; i++)
        {
            Store.Lessons.Add(new Lesson { Title = $"Routine {i}", ContentAreaId = "64b000000000000000000002", IsLibraryLesson = true });
        }
        var (page, model) = await OpenLessonsAsync();
        var search = model.LessonSearch;
        var results = page.GetVisualTreeDescendants().OfType<DXCollectionView>().Single(l => l.ItemsSource == search.SearchLessonResults);

        await SearchAsync(search, "routine");
        Assert.Equal(15, search.SearchLessonResults.Count);
        await RunAsync(results.SendLoadMore);
        Assert.Equal(17, search.SearchLessonResults.Count);
        Assert.Contains(search.SearchLessonResults, l => l.Title == "Morning Routine Chart");

        // Cancelling turns search mode off and empties the results, checked together as one tuple.
        await RunAsync(() => search.CancelSearchCommand.Execute(null));
        Assert.Equal((false, 0), (search.IsSearchEnabled, search.SearchLessonResults.Count));

        // A term with no match at all sets the empty-results flag.
        await SearchAsync(search, "zebra");
        Assert.True(search.IsEmptySearchResults);
    }

    [Fact]
    public async Task StartingALibraryLessonAssignsACopyAndOpensIt()
    {
        var (page, model) = await OpenLessonsAsync();
        // Exactly one library lesson matches; that result object is checked again at the end.
        await SearchAsync(model.LessonSearch, "morning");
        var found = model.LessonSearch.SearchLessonResults.Single();
        // Tapping a search result's TouchArea opens the assignment popup rather than the lesson
        // itself.
        await RunAsync(() => page.GetVisualTreeDescendants().OfType<LessonSearchResultItem>().Single().GetVisualTreeDescendants().OfType<TouchArea>().Single().SendClicked());
        Assert.True(model.IsAssignmentPopupOpen);

        // The start button is the popup's DXButton whose command is the page model's
        // GoToLessonCommand.
        var start = page.GetVisualTreeDescendants().OfType<LessonAssignmentPopup>().Single().GetVisualTreeDescendants().OfType<DXButton>().Single(b => b.Command == model.GoToLessonCommand);
        var (_, lesson) = await OpenLessonAsync(() => RunAsync(start.SendClicked));

        // Starting a library lesson adds a copy to the store that records its source in
        // DuplicatedFromId; the copy is assigned to and by the same user, found by username, and
        // is the lesson that opens.
        var copy = Store.Lessons.Single(l => l.DuplicatedFromId == "64c000000000000000000002");
        var alex = Store.Users.Single(u => u.Username == "alex").Id;
        Assert.Equal((alex, alex, copy.Id), (copy.AssignedToId, copy.AssignedById, lesson.Lesson.Id.ToString()));
        // The copy also joins the pending assigned lessons, and the search result that was tapped
        // now carries the copy's id instead of the library lesson's.
        Assert.Contains(model.AssignedLessons.PendingLessons, l => l.Id.ToString() == copy.Id);
        Assert.Equal(copy.Id, found.Id.ToString());
    }

    [Fact]
    public async Task SteppingThroughALessonShowsEachKindOfStepAndSavesProgress()
    {
        var (lessonsPage, lessons) = await OpenLessonsAsync();
        var calm = lessons.AssignedLessons.TodoLessons.Single(l => l.Id.ToString() == CalmCorner);
        var (page, model) = await OpenLessonAsync(() => TapAsync(lessonsPage, calm));
        // Each step's rendering is collected here and compared in one assertion after the walk.
        var shown = new List<string> { await ShownAsync(page) };

        // Next saves progress: with one of four steps done, both the store and the list's view
        // model hold 25.
        await OnMainThreadAsync(() => model.NextBtnClickCommand.ExecuteAsync(null));
        Assert.Equal(25, Store.Lessons.Single(l => l.Id == CalmCorner).CompletionPercentage);
        Assert.Equal(25, calm.CompletionPercentage);
        // Going back re-shows the first step, which is why the first two shown entries are the
        // same text.
        await RunAsync(() => model.BackBtnClickCommand.Execute(null));
        shown.Add(await ShownAsync(page));
        // Three more Next presses walk to the image, audio and video steps; on the fourth step
        // three of four are done, giving 75.
        for (var step = 1; step <= 3; step++)
        {
            await OnMainThreadAsync(() => model.NextBtnClickCommand.ExecuteAsync(null));
            shown.Add(await ShownAsync(page));
        }

        Assert.Equal(["text A calm corner is a safe spot your child chooses.", "text A calm corner is a safe spot your child chooses.",
            "image 64e000000000000000000001", "audio 64e000000000000000000002", "video 64e000000000000000000003"], shown);
        Assert.Equal(75, calm.CompletionPercentage);
        // The video step plays on its own, with no error.
        var video = await OnMainThreadAsync(() => page.GetVisualTreeDescendants().OfType<VideoPlayer>().Single());
        await UntilAsync(() => video.GetVisualTreeDescendants().OfType<MediaElement>().Single().CurrentState == MediaElementState.Playing);
        Assert.False(await OnMainThreadAsync(() => video.GetVisualTreeDescendants().OfType<Image>().Single(i => i.AutomationId == "VideoErrorIcon").IsVisible));
    }

    [Fact]
    public async Task AnUnknownLessonSaysItDoesNotExistAndCloses()
    {
        // The lessons tab is opened first so the relative navigation below pushes onto it.
        await OpenLessonsAsync();
        // A freshly generated ObjectId matches no stored lesson.
        await OnMainThreadAsync(() => App.Services.GetRequiredService<INavigationService>()
            .GoToAsync(Navigation.Relative().Push<LessonPageModel>().WithIntent(new LessonIntent(ObjectId.GenerateNewId()))));

        // The lesson page goes back to LessonsPage, and a snackbar with the LessonDoesNotExist
        // text must show.
        await WaitForPageAsync<LessonsPage>();
        await UntilAsync(() => Snackbar.Visible.Any(s => s.Text == Texts.LessonDoesNotExist));
    }

    [Fact]
    public async Task CompletingALessonOffersAJournalEntryAndBackToLessons()
    {
        // Marking the first three steps visited and the fourth current opens the lesson on its
        // last step, where Next reads Finish and the counter reads "4 / 4".
        var stored = Store.Lessons.Single(l => l.Id == CalmCorner);
        stored.VisitedStepIds.AddRange(stored.Steps.Take(3).Select(s => s.Id));
        stored.CurrentStepId = stored.Steps[3].Id;
        var (lessonsPage, lessons) = await OpenLessonsAsync();
        var (_, model) = await OpenLessonAsync(() => TapAsync(lessonsPage, lessons.AssignedLessons.TodoLessons.Single(l => l.Id.ToString() == CalmCorner)));
        Assert.Equal((Texts.Finish, "4 / 4"), (model.NextBtnText, model.StepCounter));

        // Finishing pushes LessonCompletePage; a lesson outside a module has no next lesson title.
        await OnMainThreadAsync(() => model.NextBtnClickCommand.ExecuteAsync(null));
        var complete = (LessonCompletePageModel)(await WaitForPageAsync<LessonCompletePage>()).BindingContext;
        Assert.Equal("Calm Down Corner", complete.LessonTitle);
        Assert.Null(complete.NextLessonTitle);
        Assert.Equal(CalmCorner, lessons.AssignedLessons.CompletedLessons.Single().Id.ToString());
        // The page keeps the back key: only its buttons leave it.
        Assert.IsType<LessonCompletePage>(await OnMainThreadAsync(() => Shell.Current.SendBackButtonPressed() ? Shell.Current.CurrentPage : null));

        // The new journal entry is prefilled with the lesson title; popping returns to the
        // complete page, whose back-to-lessons command then lands on LessonsPage.
        await OnMainThreadAsync(() => complete.CreateNewJournalCommand.ExecuteAsync(null));
        var entry = (JournalEntryPageModel)(await WaitForPageAsync<JournalEntryPage>()).BindingContext;
        Assert.Equal("Calm Down Corner", entry.Title);
        await OnMainThreadAsync(() => App.Services.GetRequiredService<INavigationService>().GoToAsync(Navigation.Relative().Pop()));
        await WaitForPageAsync<LessonCompletePage>();
        await OnMainThreadAsync(() => complete.BackToLessonsCommand.ExecuteAsync(null));
        await WaitForPageAsync<LessonsPage>();
    }

    [Fact]
    public async Task AModuleListsItsLessonsAndItsLessonLeadsToTheNext()
    {
        // The module's second lesson is set fully done, so the list reads [false, true] and
        // finishing the first lesson completes the module.
        Store.Lessons.Single(l => l.Title == "Reading Together").CompletionPercentage = 100;
        var (lessonsPage, lessons) = await OpenLessonsAsync();
        // Tapping a module row opens LessonsWithinModulePage, not a lesson page.
        await TapAsync(lessonsPage, lessons.AssignedLessons.TodoLessons.Single(l => l.IsModule));
        var modulePage = await WaitForPageAsync<LessonsWithinModulePage>();
        var module = (LessonsWithinModulePageModel)modulePage.BindingContext;
        await UntilAsync(() => !module.IsLoading);
        Assert.Equal(("Bedtime Module", "2 lessons"), (module.Title, module.ModuleText));
        Assert.Equal([false, true], module.Lessons.Select(l => l.IsCompleted));
        // Rows are read from the rendered CollectionView so their order can be compared with the
        // model's lessons.
        var rows = await OnMainThreadAsync(() => ((IVisualTreeElement)modulePage.GetVisualTreeDescendants().OfType<CollectionView>().Single()).GetVisualChildren().Cast<View>().ToList());
        Assert.Equal(module.Lessons, rows.Select(r => r.BindingContext));

        // Two Next presses on the first lesson reach the complete page.
        var (_, lesson) = await OpenLessonAsync(() => RunAsync(() => Tap(rows[0])));
        await OnMainThreadAsync(() => lesson.NextBtnClickCommand.ExecuteAsync(null));
        await OnMainThreadAsync(() => lesson.NextBtnClickCommand.ExecuteAsync(null));
        var completePage = await WaitForPageAsync<LessonCompletePage>();
        var complete = (LessonCompletePageModel)completePage.BindingContext;
        // Finishing it marks the row completed, raises the module to 100 in the completed list and
        // offers the other lesson as the next one.
        Assert.Equal("Reading Together", complete.NextLessonTitle);
        Assert.True(module.Lessons[0].IsCompleted);
        Assert.Equal(100, lessons.AssignedLessons.CompletedLessons.Single(l => l.IsModule).CompletionPercentage);

        // The next-lesson link is whichever view carries a tap recognizer bound to
        // GoToNextLessonInModuleCommand.
        var next = completePage.GetVisualTreeDescendants().OfType<View>().Single(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.Command == complete.GoToNextLessonInModuleCommand));
        var (_, nextLesson) = await OpenLessonAsync(() => RunAsync(() => Tap(next)));
        Assert.Equal("Reading Together", nextLesson.Lesson.Title);
    }

    [Fact]
    public async Task LeavingALessonOrTheAppSendsItsActivity()
    {
        var (lessonsPage, lessons) = await OpenLessonsAsync();
        var calm = lessons.AssignedLessons.TodoLessons.Single(l => l.Id.ToString() == CalmCorner);
        await OpenLessonAsync(() => TapAsync(lessonsPage, calm));
        // A trip to the background and back must record exactly one activity for the open lesson.
        await SendToBackgroundAsync();
        await BringToForegroundAsync();
        await UntilAsync(() => Store.Activities.Count == 1);

        // Leaving with the back button records the second; both carry the lesson id and the status
        // "completed".
        await RunAsync(() => Assert.True(Shell.Current.SendBackButtonPressed()));
        await WaitForPageAsync<LessonsPage>();
        await UntilAsync(() => Store.Activities.Count == 2);
        Assert.All(Store.Activities, a => Assert.Equal((CalmCorner, "completed"), ((string?)a["taskId"], (string?)a["taskStatus"])));
    }

    /// <summary>
    /// Runs the given navigation on the main thread, then waits for a LessonPage and for its model
    /// to stop loading.
    /// </summary>
    private async Task<(LessonPage Page, LessonPageModel Model)> OpenLessonAsync(Func<Task> open)
    {
        await OnMainThreadAsync(open);
        var page = await WaitForPageAsync<LessonPage>();
        var model = (LessonPageModel)page.BindingContext;
        await UntilAsync(() => !model.IsLoading);
        return (page, model);
    }

    /// <summary>What the lesson page shows of the current step: its text, or the file of its image, audio or video.</summary>
    private Task<string> ShownAsync(LessonPage page) => OnMainThreadAsync(() =>
    {
        // Names a media or image source by the last segment of its URI, so steps compare by file
        // id; any other source is formatted as is.
        static string File(object? source) => source switch
        {
            UriMediaSource media => media.Uri!.Segments[^1],
            UriImageSource image => image.Uri.Segments[^1],
            _ => $"{source}",
        };

        // Players are checked first, then the step image, then the step text label, and the kind
        // is prefixed; a page with none of these throws from Single.
        return page.GetVisualTreeDescendants().OfType<AudioPlayer>().Concat<View>(page.GetVisualTreeDescendants().OfType<VideoPlayer>()).FirstOrDefault() is { } player
            ? $"{(player is AudioPlayer ? "audio" : "video")} {File(player.GetVisualTreeDescendants().OfType<MediaElement>().Single().Source)}"
            : page.GetVisualTreeDescendants().OfType<Image>().FirstOrDefault(i => i.AutomationId == "LessonPageStepImage") is { } image
                ? $"image {File(image.Source)}"
                : $"text {page.GetVisualTreeDescendants().OfType<Label>().Single(l => l.AutomationId == "LessonPageStepText").FormattedText}";
    });

    /// <summary>
    /// Logs in, switches to the lessons tab and waits until the assigned lessons are initialized,
    /// which every test here needs before reading them.
    /// </summary>
    private async Task<(LessonsPage Page, LessonsPageModel Model)> OpenLessonsAsync()
    {
        await LoginAsync();
        var page = await GoToTabAsync<LessonsPage>();
        var model = (LessonsPageModel)page.BindingContext;
        await UntilAsync(() => model.AssignedLessons.IsInitialized);
        return (page, model);
    }

    /// <summary>
    /// Finds the LessonItem bound to the given view model by reference and clicks its TouchArea.
    /// </summary>
    private Task TapAsync(LessonsPage page, LessonViewModel lesson) =>
        RunAsync(() => page.GetVisualTreeDescendants().OfType<LessonItem>().First(i => i.BindingContext == lesson).GetVisualTreeDescendants().OfType<TouchArea>().Single().SendClicked());

    /// <summary>
    /// Search is focused first to enter search mode, then the term is set and the search command's
    /// task is returned, so results are in place when it completes.
    /// </summary>
    private Task SearchAsync(ILessonSearchViewModel search, string term) => OnMainThreadAsync(() =>
    {
        search.FocusSearchCommand.Execute(null);
        search.SearchTerm = term;
        return search.SearchLessonsCommand.ExecuteAsync(null);
    });

    /// <summary>
    /// Wraps a synchronous action as a completed task so it can pass through OnMainThreadAsync.
    /// </summary>
    private Task RunAsync(Action work) => OnMainThreadAsync(() =>
    {
        work();
        return Task.CompletedTask;
    });

    /// <summary>
    /// Checks every 50 ms on the main thread; a dispatcher fault fails the test at once instead of
    /// waiting out the 30 seconds.
    /// </summary>
    private async Task UntilAsync(Func<bool> condition)
    {
        var until = DateTime.UtcNow.AddSeconds(30);
        while (!await OnMainThreadAsync(condition))
        {
            Assert.Empty(Device.Dispatcher.Faults);
            Assert.True(DateTime.UtcNow < until, "Condition not met in time.");
            await Task.Delay(50);
        }
    }
}
