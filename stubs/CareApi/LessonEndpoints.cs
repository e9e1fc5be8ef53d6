// Stands in for the care API server: lessons, modules, content areas, progress and lesson activity.
using System.Text.Json.Nodes;
using static CareApi.CareApiServer;

namespace CareApi;

public static class LessonEndpoints
{
    public sealed record DuplicateBody(string? OrganizationId, bool Sharable, string? ParentId, string? PublishStatus);
    public sealed record AssignBody(string? UserId, string? AssignedToId, string? AssignedById);
    public sealed record ActivityBody(string? TaskId, DateTime StartTime, DateTime EndTime, string? TaskStatus);

    public static void Map(RouteGroupBuilder authed, Store store)
    {
        ContentArea Area(Lesson l) => store.ContentAreas.First(a => a.Id == l.ContentAreaId);

        IResult? Check(Lesson? lesson, User caller) =>
            lesson is null ? NotFound("Lesson")
            : lesson.IsLibraryLesson || lesson.AssignedToId == caller.Id ? null
            : Forbidden("Lesson");

        object Dto(Lesson l, User caller) => new
        {
            l.Id,
            l.Title,
            l.Description,
            IsAssigned = l.AssignedToId == caller.Id,
            IsModule = l.Type == "Group",
            ModuleId = l.ParentId,
            l.RootContentId,
            IsSelfAssigned = l.AssignedToId == caller.Id && l.AssignedById == caller.Id,
            ContentArea = Area(l),
            l.CurrentStepId,
            l.CompletionPercentage,
            l.FirstCompletedDate,
        };

        object AreaLesson(Lesson l, User caller) => new
        {
            l.Id,
            l.RootContentId,
            l.Title,
            l.Description,
            l.CurrentStepId,
            l.CompletionPercentage,
            IsAssignedByStaff = l.AssignedToId == caller.Id && l.AssignedById != caller.Id,
            l.IsLibraryLesson,
        };

        IEnumerable<Lesson> AreaLessons(string areaId, User caller) =>
            store.Lessons.Where(l => l.ContentAreaId == areaId && l.ParentId is null && (l.IsLibraryLesson || l.AssignedToId == caller.Id));

        object? Media(string? fileId, HttpContext context) =>
            fileId is not null && store.Files.TryGetValue(fileId, out var file)
                ? new { file.Id, Url = $"{context.BaseUrl()}/files/{file.Id}", OriginalName = file.FileName, Type = OtherEndpoints.FileType(file.ContentType) }
                : null;

        authed.MapGet("/lessons/assigned", (HttpContext context) => new
        {
            Lessons = store.Lessons.Where(l => l.AssignedToId == context.Caller().Id).Select(l => Dto(l, context.Caller())),
        });

        authed.MapGet("/lessons/search", (string? searchTerm, HttpContext context) => new
        {
            Lessons = store.Lessons
                .Where(l => l.IsLibraryLesson && (l.Title.Contains(searchTerm ?? "", StringComparison.OrdinalIgnoreCase)
                                                  || l.Description?.Contains(searchTerm ?? "", StringComparison.OrdinalIgnoreCase) == true))
                .Select(l => Dto(l, context.Caller())),
        });

        authed.MapGet("/tasks/{id}", (string id, HttpContext context) =>
        {
            var lesson = store.Lessons.FirstOrDefault(l => l.Id == id);
            return Check(lesson, context.Caller()) ?? Results.Ok(new
            {
                lesson!.Id,
                lesson.CreatedAt,
                lesson.UpdatedAt,
                SlugId = lesson.Title.ToLowerInvariant().Replace(' ', '-'),
                lesson.Type,
                lesson.Sharable,
                lesson.ParentId,
                lesson.Title,
                RepertoireId = lesson.ContentAreaId,
                lesson.Description,
                lesson.PublishStatus,
                lesson.CreatedById,
                lesson.AssignedToId,
                lesson.OrganizationId,
                lesson.DuplicatedFromId,
                StepsAmount = lesson.Steps.Count,
                TasksAmount = store.Lessons.Count(l => l.ParentId == lesson.Id),
                AvailLibraryTaskReflection = lesson.IsLibraryLesson,
                Steps = lesson.Steps.Select(s => new
                {
                    s.Id, s.Title, s.Text, s.Active, s.Timer,
                    Image = Media(s.ImageFileId, context), Video = Media(s.VideoFileId, context), Audio = Media(s.AudioFileId, context),
                }),
            });
        });

        authed.MapPost("/lessons/{id}/step/{stepId}/progress", (string id, string stepId, HttpContext context) =>
        {
            var lesson = store.Lessons.FirstOrDefault(l => l.Id == id);
            if (lesson is null || lesson.AssignedToId != context.Caller().Id)
            {
                return lesson is null ? NotFound("Lesson") : Forbidden("Lesson");
            }

            var active = lesson.Steps.Where(s => s.Active).ToList();
            if (active.All(s => s.Id != stepId))
            {
                return NotFound("Step");
            }

            if (!lesson.VisitedStepIds.Contains(stepId))
            {
                lesson.VisitedStepIds.Add(stepId);
            }

            var now = store.Now;
            lesson.CurrentStepId = stepId;
            lesson.CompletionPercentage = active.Count(s => lesson.VisitedStepIds.Contains(s.Id)) * 100 / active.Count;
            lesson.UpdatedAt = now;
            if (lesson.CompletionPercentage == 100)
            {
                lesson.FirstCompletedDate ??= now;
            }

            var module = store.Lessons.FirstOrDefault(l => l.Id == lesson.ParentId);
            if (module is not null)
            {
                module.CompletionPercentage = (int)store.Lessons.Where(l => l.ParentId == module.Id).Average(l => l.CompletionPercentage);
                module.UpdatedAt = now;
                if (module.CompletionPercentage == 100)
                {
                    module.FirstCompletedDate ??= now;
                }
            }

            return Results.Ok(new { lesson.CompletionPercentage, ModuleCompletionPercentage = module?.CompletionPercentage, UpdateDate = now });
        });

        authed.MapPatch("/tasks/{id}/duplicate", (string id, DuplicateBody body, HttpContext context) =>
        {
            var caller = context.Caller();
            var source = store.Lessons.FirstOrDefault(l => l.Id == id);
            if (Check(source, caller) is { } error)
            {
                return error;
            }
            if (body.OrganizationId != caller.OrganizationId)
            {
                return Forbidden("Organization");
            }

            var copy = new Lesson
            {
                Title = source!.Title, Description = source.Description, ContentAreaId = source.ContentAreaId, Type = source.Type,
                ParentId = body.ParentId, OrganizationId = body.OrganizationId, CreatedById = caller.Id, DuplicatedFromId = source.Id,
                RootContentId = source.RootContentId ?? source.Id, Sharable = body.Sharable, PublishStatus = body.PublishStatus ?? "published",
                CreatedAt = store.Now, UpdatedAt = store.Now,
                Steps = source.Steps.Select(s => new Step
                {
                    Title = s.Title, Text = s.Text, Active = s.Active, Timer = s.Timer,
                    ImageFileId = s.ImageFileId, VideoFileId = s.VideoFileId, AudioFileId = s.AudioFileId,
                }).ToList(),
            };
            store.Lessons.Add(copy);
            return Results.Ok(new { copy.Id, copy.RootContentId });
        });

        authed.MapPatch("/tasks/{id}", (string id, AssignBody body, HttpContext context) =>
        {
            var caller = context.Caller();
            var lesson = store.Lessons.FirstOrDefault(l => l.Id == id);
            if (lesson is null)
            {
                return NotFound("Lesson");
            }
            if (lesson.OrganizationId != caller.OrganizationId || lesson.IsLibraryLesson || body.AssignedToId != caller.Id)
            {
                return Forbidden("Lesson");
            }

            (lesson.AssignedToId, lesson.AssignedById, lesson.UpdatedAt) = (body.AssignedToId, body.AssignedById, store.Now);
            return Results.Ok(new { lesson.Id });
        });

        authed.MapGet("/modules/{id}/lessons", (string id, HttpContext context) =>
        {
            var module = store.Lessons.FirstOrDefault(l => l.Id == id && l.Type == "Group");
            return Check(module, context.Caller()) ?? Results.Ok(new
            {
                Lessons = store.Lessons.Where(l => l.ParentId == id)
                    .Select(l => new { l.Id, l.Title, ContentArea = Area(l).Title, l.CompletionPercentage, l.CurrentStepId }),
            });
        });

        authed.MapGet("/content-areas", (HttpContext context) => new
        {
            ContentAreas = store.ContentAreas.Select(a => new
            {
                a.Id, a.Title, Lessons = AreaLessons(a.Id, context.Caller()).Select(l => AreaLesson(l, context.Caller())),
            }),
        });

        authed.MapGet("/content-areas/{id}", (string id, HttpContext context) =>
            store.ContentAreas.All(a => a.Id != id)
                ? NotFound("Content area")
                : Results.Ok(new { Lessons = AreaLessons(id, context.Caller()).Select(l => AreaLesson(l, context.Caller())) }));

        authed.MapPost("/task-activities", (ActivityBody body, HttpContext context) =>
        {
            var lesson = store.Lessons.FirstOrDefault(l => l.Id == body.TaskId);
            if (lesson is null || lesson.AssignedToId != context.Caller().Id)
            {
                return lesson is null ? NotFound("Lesson") : Forbidden("Lesson");
            }
            if (body.TaskStatus is not ("completed" or "not_completed" or "repeat_completed") || body.EndTime < body.StartTime)
            {
                return Error(400, "InvalidActivity", "Status must be completed, not_completed or repeat_completed, ending after it starts");
            }

            store.Activities.Add(new JsonObject
            {
                ["userId"] = context.Caller().Id, ["taskId"] = lesson.Id, ["startTime"] = body.StartTime,
                ["endTime"] = body.EndTime, ["taskStatus"] = body.TaskStatus,
            });
            return Results.Ok();
        });
    }
}
