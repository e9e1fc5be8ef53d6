using IxtaTra.Client.Models.Lesson;
using MongoDB.Bson;

namespace EvneTro.ViewModels;

/// <summary>
/// Id is the new assigned copy; RootContentId the library lesson it was copied from.
/// </summary>
public sealed record SelfAssignedLessonPayload(ObjectId Id, string Title, string Description, ObjectId? RootContentId,
    LessonContentArea ContentArea);
