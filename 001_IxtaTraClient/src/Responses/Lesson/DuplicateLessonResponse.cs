using System.Diagnostics.CodeAnalysis;
using MongoDB.Bson;

namespace IxtaTra.Client.Responses.Lesson;

[ExcludeFromCodeCoverage]
public sealed class DuplicateLessonResponse
{
    public ObjectId Id { get; init; }
    /// <summary>
    /// Nullable, so an absent root id stays null instead of ObjectId.Empty.
    /// </summary>
    public ObjectId? RootContentId { get; init; }
}
