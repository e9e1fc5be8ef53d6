using MongoDB.Bson;

namespace EvneTro.PageModels;

/// <summary>
/// A new journal entry prefilled with the title of the lesson just completed.
/// </summary>
public sealed record NewEntryFromLessonIntent(ObjectId LessonId, string LessonTitle);
