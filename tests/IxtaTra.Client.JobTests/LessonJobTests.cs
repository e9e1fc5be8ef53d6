/*
 * Exercises the lesson, module, content-area and lesson-activity clients against the local care
 * API server, relying on the lessons and content areas it already holds. The first test goes from
 * the assigned list into a module, opens a lesson and records progress on its first step. It then
 * checks that each step of one named lesson carries a different kind of media. The second test
 * browses a content area, searches, duplicates the found lesson, self-assigns the copy and records
 * an activity on it.
 */
using System.Net;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models.LessonActivity;
using IxtaTra.Client.Requests.Lesson;
using IxtaTra.Client.Requests.LessonActivity;
using MongoDB.Bson;

namespace IxtaTra.Client.JobTests;

public sealed class LessonJobTests : StandInTests
{
    [Fact]
    public async Task OpensAssignedLessonsAndSavesProgress()
    {
        var connector = await LogInAsync();
        var lessons = new LessonClient(connector);

        var assigned = (await lessons.GetAssignedLessonsAsync()).Lessons;
        // Exactly one assigned item is a module, and its lessons are fetched through
        // LessonModuleClient.
        var inModule = (await new LessonModuleClient(connector).GetLessonsWithinModuleAsync(assigned.Single(l => l.IsModule).Id)).Lessons;
        var lesson = await lessons.FetchLessonByIdAsync(inModule[0].Id);
        // The expected 50 and 25 fit a lesson with two steps that is one of two lessons in the
        // module. One step done is half of the lesson and a quarter of the module.
        var progress = await lessons.UpdateLessonProgressAsync(lesson.Id, lesson.Steps![0].Id);
        var calm = (await lessons.FetchLessonByIdAsync(assigned.Single(l => l.Title == "Calm Down Corner").Id)).Steps!;

        Assert.Equal(2, inModule.Count);
        Assert.Equal((50, 25), (progress.CompletionPercentage, progress.ModuleCompletionPercentage));
        // The first four steps of Calm Down Corner carry text, an image URL, an audio URL and a
        // video URL, in that order.
        Assert.All([calm[0].Text, calm[1].Image?.Url, calm[2].Audio?.Url, calm[3].Video?.Url], Assert.NotNull);
    }

    [Fact]
    public async Task BrowsesSearchesSelfAssignsAndRecordsActivity()
    {
        var connector = await LogInAsync();
        var contentAreas = new ContentAreaClient(connector);
        var lessons = new LessonClient(connector);
        var activities = new LessonActivityClient(connector);

        var area = (await contentAreas.GetContentAreasLessonsAsync()).ContentAreas.Single(a => a.Title == "Emotional Regulation");
        var areaLessons = (await contentAreas.GetContentAreaLessonsAsync(area.Id)).Lessons;
        // The search for "naming" must match exactly one lesson.
        var found = Assert.Single((await lessons.SearchLessonsAsync(new LessonsSearchRequest("naming"))).Lessons);
        var copy = await lessons.DuplicateLessonAsync(found.Id, "64a100000000000000000001");
        await lessons.AssignLessonToSelfAsync(ParentId, copy.Id);
        var assigned = (await lessons.GetAssignedLessonsAsync()).Lessons;
        var activity = new CreateLessonActivityRequest
        {
            LessonId = copy.Id, StartTime = DateTime.UtcNow.AddMinutes(-5), EndTime = DateTime.UtcNow, LessonStatus = LessonActivityStatus.Completed,
        };
        await activities.CreateLessonActivity(activity);
        // The `with` expression copies the request but swaps in an unknown lesson id, which the
        // server answers with 404.
        var unknown = await Assert.ThrowsAsync<ApiException>(() => activities.CreateLessonActivity(activity with { LessonId = ObjectId.GenerateNewId() }));

        // The lessons embedded in the areas listing must match the per-area endpoint, in the same
        // order.
        Assert.Equal(area.Lessons.Select(l => l.Id), areaLessons.Select(l => l.Id));
        // The copy points back to the lesson it was made from through RootContentId.
        Assert.Equal(found.Id, copy.RootContentId);
        Assert.Contains(assigned, l => l.Id == copy.Id && l.IsSelfAssigned);
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
    }
}
