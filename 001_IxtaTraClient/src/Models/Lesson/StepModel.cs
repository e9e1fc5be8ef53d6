/*
 * Describes one lesson step: a required Id, optional text and timer, and four optional media
 * slots.
 */
using MongoDB.Bson;

namespace IxtaTra.Client.Models.Lesson;

public sealed record StepModel
{
    public required ObjectId Id { get; set; }
    public string? Title { get; set; }
    public string? Text { get; set; }
    public bool Active { get; set; }
    /// <summary>
    /// Null when the step carries no timer value.
    /// </summary>
    public int? Timer { get; set; }
    public MediaModel? Image { get; set; }
    public MediaModel? Video { get; set; }
    public MediaModel? Audio { get; set; }
    public MediaModel? SafetyIcon { get; set; }
}
