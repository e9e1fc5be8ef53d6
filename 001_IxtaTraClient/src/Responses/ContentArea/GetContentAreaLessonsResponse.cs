using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.ContentArea;

namespace IxtaTra.Client.Responses.ContentArea;

[ExcludeFromCodeCoverage]
public sealed class GetContentAreaLessonsResponse
{
    /// <summary>
    /// required makes object initializers set Lessons; an empty list is still allowed.
    /// </summary>
    public required IReadOnlyList<ContentAreaLesson> Lessons { get; set; }
}
