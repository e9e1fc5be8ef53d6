using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.ContentArea;

namespace IxtaTra.Client.Responses.ContentArea;

[ExcludeFromCodeCoverage]
public sealed class GetContentAreasLessonsResponse
{
    /// <summary>
    /// Lessons arrive grouped under each area rather than as one flat list.
    /// </summary>
    public required IReadOnlyList<ContentAreaWithLessons> ContentAreas { get; set; }
}
