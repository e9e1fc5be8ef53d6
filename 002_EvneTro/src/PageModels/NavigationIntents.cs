using EvneTro.Models.ModuleLesson;
using MongoDB.Bson;

namespace EvneTro.PageModels;

/// <summary>
/// Intents without data tell InitializationPage why it is shown.
/// </summary>
public sealed record StartupIntent;

public sealed record LogoutIntent;

public sealed record LoginIntent;

/// <summary>
/// Asks the lessons tab to reload the assigned lessons.
/// </summary>
public sealed record AssignedLessonsRefreshIntent;

/// <summary>
/// NextLesson is set only when the lesson is opened from a module, so the complete page can offer
/// it.
/// </summary>
public sealed record LessonIntent(ObjectId LessonId, ObjectId? CurrentStepId = null, bool HasBeenCompletedOnce = false,
    NextModuleLesson? NextLesson = null);

/// <summary>
/// ModuleId is null for a lesson outside a module.
/// </summary>
public sealed record LessonCompleteIntent(ObjectId? ModuleId, ObjectId LessonId, string LessonTitle, NextModuleLesson? NextLesson);

public sealed record ContentAreaLessonsIntent(string AreaId, string AreaTitle);

public sealed record LessonsWithinModuleIntent(ObjectId ModuleId, string Title);

/// <summary>
/// A new journal entry prefilled with the title of the lesson just completed.
/// </summary>
public sealed record NewEntryFromLessonIntent(ObjectId LessonId, string LessonTitle);
