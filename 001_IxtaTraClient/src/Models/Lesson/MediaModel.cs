/*
 * Describes one media item; every field is optional and may be null, including its thumbnail.
 */
namespace IxtaTra.Client.Models.Lesson;

public sealed record MediaModel {
    public string? Id { get; set; }
    public string? Url { get; set; }
    public string? OriginalName { get; set; }
    public ThumbnailModel? Thumbnail { get; set; }
    public string? Type { get; set; }
}
