/*
 * Describes one lesson activity by its lesson id, start and end times and status; an object
 * initializer must set all four properties.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using IxtaTra.Client.Models.LessonActivity;
using MongoDB.Bson;

namespace IxtaTra.Client.Requests.LessonActivity;

[ExcludeFromCodeCoverage]
public record CreateLessonActivityRequest
{
    /// <summary>
    /// Serialized under the JSON name taskId, and LessonStatus likewise under taskStatus.
    /// </summary>
    [JsonPropertyName("taskId")]
    public required ObjectId LessonId { get; set; }
    public required DateTime StartTime { get; set; }
    public required DateTime EndTime { get; set; }
    [JsonPropertyName("taskStatus")]
    public required LessonActivityStatus LessonStatus { get; set; }
}
