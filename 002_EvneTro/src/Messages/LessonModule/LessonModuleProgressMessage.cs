using MongoDB.Bson;

namespace EvneTro.Messages.LessonModule;

/// <summary>
///     Lesson Module progress tracking for the user in a certain timeline session
///     Useful when a user is interrupted during a lesson and needs to continue where they left off after
///     getting back to the app
/// </summary>
/// <param name="LessonId">Lesson unique identifier</param>
/// <param name="CurrentStepId">Current step of the user</param>
/// <param name="IsCompleted">indicator if lesson is completed or not</param>
public readonly record struct LessonModuleProgress(ObjectId LessonId, ObjectId CurrentStepId, bool IsCompleted);

/// <summary>
///     Record to use as the message after it changes
/// </summary>
public sealed record LessonModuleProgressMessage(LessonModuleProgress Value);
