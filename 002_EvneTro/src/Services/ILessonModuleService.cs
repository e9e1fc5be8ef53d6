using EvneTro.ViewModels.LessonModule;
using MongoDB.Bson;

namespace EvneTro.Services;

/// <summary>
/// Contract to represent lesson module regarding service layer
/// </summary>
public interface ILessonModuleService
{
    /// <summary>
    /// Loads lessons based on module identifier
    /// </summary>
    /// <param name="moduleId">Module ID to use to filter the lessons</param>
    /// <returns>Collection of <see cref="LessonWithinModuleViewModel"/></returns>
    Task<IReadOnlyList<LessonWithinModuleViewModel>> LoadLessonsWithinModuleAsync(ObjectId moduleId);
}
