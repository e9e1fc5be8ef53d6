/*
 * Immutable record pairing a content area's identifier with its title.
 */
namespace IxtaTra.Client.Models.Lesson;

public sealed record LessonContentArea(string Id, string Title);
