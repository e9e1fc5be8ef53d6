/*
 * Checks app-side helpers without a server: reading a tapped push's type and object id, counting
 * lessons per module, and turning check-in choices into option indices.
 */
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.Extensions;
using EvneTro.PageModels.Journal;
using EvneTro.ViewModels;
using IxtaTra.Client.Models.Lesson;
using IxtaTra.Client.Models.Notifications;
using IxtaTra.Client.Responses.Lesson;
using MongoDB.Bson;
using Plugin.Firebase.CloudMessaging;

namespace EvneTro.Tests;

public sealed class AppRulesTests
{
    /// <summary>
    /// A string ObjectId.Parse accepts; the accepted rows compare against it.
    /// </summary>
    private const string Id = "65a1b2c3d4e5f60718293a4b";

    /// <summary>
    /// Type matching accepts both a lower and an upper first letter. An unknown type or an id that
    /// isn't an ObjectId refuses the push, and only accepted rows check the values read.
    /// </summary>
    [Theory]
    [InlineData("lessonAssigned", Id, true, NotificationType.LessonAssigned)]
    [InlineData("ModuleAssigned", Id, true, NotificationType.ModuleAssigned)]
    [InlineData("somethingElse", Id, false, NotificationType.Unknown)]
    [InlineData("newJournalComment", "not-an-id", false, NotificationType.NewJournalComment)]
    public void TappedPushNeedsKnownTypeAndObjectId(string type, string id, bool accepted, NotificationType expected)
    {
        var push = new FCMNotification("title", "body", new Dictionary<string, string> { ["type"] = type, ["id"] = id });

        var typeRead = push.TryGetNotificationType("type", out var notificationType);
        var idRead = push.TryGetObjectId("id", out var objectId);

        Assert.Equal(accepted, typeRead && idRead);
        if (accepted)
        {
            Assert.Equal((expected, ObjectId.Parse(Id)), (notificationType, objectId));
        }
    }

    [Fact]
    public void ModulesCountTheirLessons()
    {
        var module = ObjectId.GenerateNewId();
        var area = new LessonContentArea("area", "Area");
        LessonDto[] lessons =
        [
            new() { Id = module, Title = "Module", IsModule = true, ContentArea = area },
            new() { Title = "One", ModuleId = module, ContentArea = area },
            new() { Title = "Two", ModuleId = module, ContentArea = area },
            new() { Title = "Alone", ContentArea = area },
        ];

        // Only the module's id becomes a key, counting its two children; the module row itself and
        // the lesson without a ModuleId add nothing.
        Assert.Equal(new Dictionary<ObjectId, int> { [module] = 2 }, lessons.GetModules());
    }

    [Fact]
    public void CheckinResponsesHoldTheSelectedOptionIndices()
    {
        CheckinItemViewModel Item(params bool[] selected) => new(WeakReferenceMessenger.Default)
        {
            Prompt = "How are you?",
            Options = new(selected.Select(s => new CheckinOptionViewModel { Text = "option", IsSelected = s })),
        };

        // The first item's second and third options are selected, giving indices 1 and 2; the item
        // with none selected gives an empty list.
        var responses = new[] { Item(false, true, true), Item(false, false) }.GetPromptResponses();

        Assert.Equal([[1, 2], []], responses.Select(r => r.SelectedValues.ToArray()));
    }
}
