using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.Journal;

namespace IxtaTra.Client.Responses.Journal;

[ExcludeFromCodeCoverage]
public class JournalEntriesResponse
{
    /// <summary>
    /// The setter stays public, so the whole list can be replaced after construction.
    /// </summary>
    public required IReadOnlyList<JournalEntry> JournalEntries { get; set; }
}
