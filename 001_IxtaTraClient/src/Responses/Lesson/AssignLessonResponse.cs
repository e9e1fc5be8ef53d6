using System.Diagnostics.CodeAnalysis;
using MongoDB.Bson;

namespace IxtaTra.Client.Responses.Lesson;

[ExcludeFromCodeCoverage]
public sealed class AssignLessonResponse
{
    /// <summary>
    /// Not required, so a missing Id leaves ObjectId.Empty rather than failing.
    /// </summary>
    public ObjectId Id { get; init; }
}
