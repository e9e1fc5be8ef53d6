/*
 * Loads a module's lessons from the client and maps each one to a list view model with its id,
 * title, content area, progress and current step.
 */
using IxtaTra.Client.Clients;
using EvneTro.ViewModels.LessonModule;
using MongoDB.Bson;

namespace EvneTro.Services;

/// <summary>
/// A failed load is reported and shows as an empty module.
/// </summary>
public sealed class LessonModuleService(ILessonModuleClient lessonModuleClient, IHub sentryHub) : ILessonModuleService
{
    public async Task<IReadOnlyList<LessonWithinModuleViewModel>> LoadLessonsWithinModuleAsync(ObjectId moduleId)
    {
        try
        {
            var response = await lessonModuleClient.GetLessonsWithinModuleAsync(moduleId);
            // ToList runs the mapping inside the try, so errors raised while mapping are caught as
            // well.
            return response.Lessons.Select(lesson => new LessonWithinModuleViewModel
            {
                Id = lesson.Id,
                Title = lesson.Title,
                ContentArea = lesson.ContentArea,
                CompletionPercentage = lesson.CompletionPercentage,
                CurrentStepId = lesson.CurrentStepId
            }).ToList();
        }
        catch (Exception ex)
        {
            sentryHub.CaptureException(ex);
            return [];
        }
    }
}
