using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.Journal;

namespace IxtaTra.Client.Responses.Journal;

[ExcludeFromCodeCoverage]
public class CommentsResponse
{
    /// <summary>
    /// IReadOnlyList only hides changes to the list; the public setter can still replace the whole
    /// list.
    /// </summary>
    public required IReadOnlyList<Comment> Comments { get; set; }
}
