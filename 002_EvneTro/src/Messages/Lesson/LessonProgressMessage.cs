using MongoDB.Bson;

namespace EvneTro.Messages.Lesson;

/// <summary>
///     Lesson progress tracking for the user in a certain timeline session
///     Useful when a user is interrupted during a lesson and needs to continue where they left off after
///     getting back to the app
/// </summary>
/// <param name="LessonId">Lesson unique identifier</param>
/// <param name="CurrentStepId">Current step of the user</param>
/// <param name="CompletionPercentage">how much of the lesson is completed, in percent</param>
/// <param name="HasNeverBeenCompleted">is it in progress or it has never been completed</param>
/// <param name="ContentAreaId">Content area the lesson belongs to</param>
/// <param name="UpdateDate">Date when the record was last updated</param>
public readonly record struct LessonProgress(ObjectId LessonId, ObjectId CurrentStepId, int CompletionPercentage,
    bool HasNeverBeenCompleted, string ContentAreaId, DateTime? UpdateDate);

/// <summary>
/// Record to use as the message after it changes
/// </summary>
public sealed record LessonProgressMessage(LessonProgress Value);
