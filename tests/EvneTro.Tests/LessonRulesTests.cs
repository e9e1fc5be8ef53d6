/*
 * Tests lesson rules without a server. Collaborators are DispatchProxy fakes, each driven by one
 * handler lambda that gets the called method and its arguments. Lessons are LessonViewModel
 * instances built by Lesson. LoadAsync pushes a fixed list through an AssignedLessonsViewModel
 * refresh. Progress messages travel over a StrongReferenceMessenger that the test and the view
 * model share. The tests cover how lessons split into lists, how progress moves a lesson, failure
 * handling in self-assignment, position flags after Replace, and how push-notification taps are
 * handled one at a time.
 */
using System.Reflection;
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.I18n;
using EvneTro.Messages.Lesson;
using EvneTro.Services;
using EvneTro.ViewModels;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models;
using IxtaTra.Client.Models.Lesson;
using IxtaTra.Client.Models.Notifications;
using IxtaTra.Client.Models.User;
using IxtaTra.Client.Responses.Lesson;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Bson;
using Nalu;
using Sentry;

namespace EvneTro.Tests;

public sealed class LessonRulesTests
{
    /// <summary>
    /// Module is the shared module id that marks lessons belonging to a module.
    /// </summary>
    private static readonly ObjectId Module = ObjectId.GenerateNewId();
    private readonly IMessenger _messenger = new StrongReferenceMessenger();

    [Fact]
    public async Task AssignedLessonsSplitIntoToDoCompletedAndPending()
    {
        var lessons = await LoadAsync(Lesson("plain"), Lesson("module", isModule: true), Lesson("in module", moduleId: Module),
            Lesson("self", selfAssigned: true), Lesson("done", completed: true), Lesson("done in module", moduleId: Module, completed: true));

        // Trace: To Do holds the module and "plain", but not lessons inside a module, the
        // self-assigned one or completed ones. Completed holds "done" but not "done in module".
        // Pending holds "in module", "plain" and "self", so "plain" sits in two lists. Order()
        // sorts the titles because the tests do not check list order.
        Assert.Equal(["module", "plain"], lessons.TodoLessons.Select(l => l.Title).Order());
        Assert.Equal(["done"], lessons.CompletedLessons.Select(l => l.Title));
        Assert.Equal(["in module", "plain", "self"], lessons.PendingLessons.Select(l => l.Title).Order());
    }

    [Theory]
    [InlineData(false, 40, true, false)]
    [InlineData(false, 100, true, true)]
    [InlineData(true, 50, false, true)]
    public async Task ProgressShowsItsPercentageAndOnlyAFirstCompletionMovesTheLesson(bool wasCompleted, int percentage,
        bool neverCompleted, bool completed)
    {
        var lesson = Lesson("plain", completed: wasCompleted);
        var lessons = await LoadAsync(lesson);

        // Sent with the LessonProgressMessageUnit token, so only recipients registered with an
        // equal token receive it.
        _messenger.Send(new LessonProgressMessage(new LessonProgress(lesson.Id, ObjectId.GenerateNewId(), percentage, neverCompleted, "area",
            DateTime.UtcNow)), default(LessonProgressMessageUnit));

        Assert.Equal(percentage, lesson.CompletionPercentage);
        // The expected pair (completed, !completed) means exactly one of the two lists holds the
        // lesson.
        Assert.Equal((completed, !completed), (lessons.CompletedLessons.Contains(lesson), lessons.PendingLessons.Contains(lesson)));
    }

    [Fact]
    public async Task SelfAssigningGivesNothingAndTellsTheUserWhenAssigningTheCopyFails()
    {
        var calls = new List<string>();
        // DuplicateLessonAsync succeeds with a new id, and every other member,
        // AssignLessonToSelfAsync included, fails with a 403 ApiException.
        var client = Fake<ILessonClient>((method, _) =>
        {
            calls.Add(method.Name);
            return method.Name == nameof(ILessonClient.DuplicateLessonAsync)
                ? Task.FromResult(new DuplicateLessonResponse { Id = ObjectId.GenerateNewId() })
                : Task.FromException<AssignLessonResponse>(new ApiException(ApiErrorType.HttpStatus, (System.Net.HttpStatusCode?)System.Net.HttpStatusCode.Forbidden, "Forbidden"));
        });
        var auth = Fake<IAuthenticationService>((_, _) =>
            new CurrentUserInfo { Id = "user", OrganizationId = "organization", RetrievedAt = DateTimeOffset.UtcNow });
        var toasts = new List<string>();
        var toast = Fake<IToastService>((_, args) => Record(toasts, (string)args[0]!));
        var reported = new List<string>();
        var hub = Fake<IHub>((method, _) => Record(reported, method.Name));

        // Trace: the duplicate succeeds, assigning the copy throws, and the service returns null,
        // shows the generic error toast and reports to the hub.
        var result = await new LessonService(client, auth, hub, toast).SelfAssignLessonAsync(ObjectId.GenerateNewId());

        Assert.Null(result);
        Assert.Equal([nameof(ILessonClient.DuplicateLessonAsync), nameof(ILessonClient.AssignLessonToSelfAsync)], calls);
        Assert.Equal([Texts.GenericErrorMessage], toasts);
        Assert.NotEmpty(reported);
    }

    [Fact]
    public void AReplacedListFlagsOnlyItsOwnFirstAndLastLessons()
    {
        var (first, last) = (Lesson("first"), Lesson("last"));
        var lessons = new PositionAwareObservableCollection<LessonViewModel>([first, last]);

        // After Replace, the order is last, first: last now carries the first-item flag alone, and
        // first carries only the last-item flag.
        lessons.Replace([last, first]);

        Assert.Equal([new(true, false), new(false, true)], lessons.Select(l => l.CollectionPosition));
    }

    [Fact]
    public async Task TappedLessonPushesOpenOneAtATime()
    {
        var navigating = new TaskCompletionSource<bool>();
        var navigations = 0;
        // The first navigation returns a task that stays pending until navigating is completed.
        // Later navigations would finish at once, but they must never start.
        var service = new NotificationService(null!, Fake<IToastService>((_, _) => null), Fake<IHub>((_, _) => null),
            Fake<INavigationService>((_, _) => ++navigations == 1 ? navigating.Task : Task.FromResult(true)));
        PushNotificationData Push() => new(NotificationType.Lesson, ObjectId.GenerateNewId(), "You have a new lesson");

        service.PendingPushNotificationData = Push();
        var first = service.ProcessPendingPushNotificationAsync();
        // While the first tap navigates, a second one is turned away, and so is a third.
        service.PendingPushNotificationData = Push();
        await service.ProcessPendingPushNotificationAsync();
        service.PendingPushNotificationData = Push();
        await service.ProcessPendingPushNotificationAsync();

        Assert.Equal(1, navigations);
        // Completing the gate lets the first call finish, so the test does not leave it pending.
        navigating.SetResult(true);
        await first;
    }

    private async Task<AssignedLessonsViewModel> LoadAsync(params LessonViewModel[] lessons)
    {
        // The fake returns the same lessons for any call, and the provider exposes it for the view
        // model to resolve.
        var service = Fake<ILessonService>((_, _) => Task.FromResult(lessons.ToList()));
        var provider = new ServiceCollection().AddSingleton(service).BuildServiceProvider();
        var model = new AssignedLessonsViewModel(null!, provider, _messenger);
        await model.RefreshLessonsAsync();
        return model;
    }

    private static LessonViewModel Lesson(string title, bool isModule = false, ObjectId? moduleId = null, bool selfAssigned = false,
        bool completed = false) => new()
    {
        Id = ObjectId.GenerateNewId(), Title = title, Description = "", IsModule = isModule, ModuleId = moduleId, RootContentId = null,
        ContentArea = new LessonContentArea("area", "Area"), ContainedLessonsCount = 0, IsAssigned = true, IsSelfAssigned = selfAssigned,
        FirstCompletedDate = completed ? DateTime.UtcNow : null,
    };

    private static object? Record(List<string> list, string item)
    {
        list.Add(item);
        return null;
    }

    private static T Fake<T>(Func<MethodInfo, object?[], object?> invoke) where T : class
    {
        // DispatchProxy.Create needs T to be an interface. The handler is set after the proxy is
        // created.
        var fake = DispatchProxy.Create<T, FakeProxy>();
        ((FakeProxy)(object)fake).Handler = invoke;
        return fake;
    }

    public class FakeProxy : DispatchProxy
    {
        public Func<MethodInfo, object?[], object?> Handler { get; set; } = null!;

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            var result = Handler(method!, args!);
            // Maps the handler's answer onto the declared return type. Void gives null. A result
            // that fits the return type passes through, as Task.FromResult(list) does for the fake
            // lesson service. Anything else becomes a default instance for value types and null
            // for reference types.
            return method!.ReturnType == typeof(void) ? null
                : result is not null && method.ReturnType.IsInstanceOfType(result) ? result
                : method.ReturnType.IsValueType ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}
