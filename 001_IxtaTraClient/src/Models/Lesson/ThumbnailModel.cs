/*
 * Wraps a single optional URL and is excluded from code coverage.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaTra.Client.Models.Lesson;

[ExcludeFromCodeCoverage]
public sealed record ThumbnailModel
{
    public string? Url { get; set; }
}
