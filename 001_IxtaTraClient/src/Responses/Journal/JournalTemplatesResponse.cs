using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.Journal;

namespace IxtaTra.Client.Responses.Journal;

[ExcludeFromCodeCoverage]
public class JournalTemplatesResponse
{
    /// <summary>
    /// required makes object initializers supply the templates; an empty list still passes.
    /// </summary>
    public required IReadOnlyList<JournalTemplate> JournalTemplates { get; set; }
}
