using EvneTro.Models.ModuleLesson;
using MongoDB.Bson;

namespace EvneTro.PageModels;

/// <summary>
/// NextLesson is set only when the lesson is opened from a module, so the complete page can offer
/// it.
/// </summary>
public sealed record LessonIntent(ObjectId LessonId, ObjectId? CurrentStepId = null, bool HasBeenCompletedOnce = false,
    NextModuleLesson? NextLesson = null);
