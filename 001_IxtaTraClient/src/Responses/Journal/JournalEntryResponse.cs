/*
 * Holds the identifier of a journal entry; object initializers must set Id.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaTra.Client.Responses.Journal;

[ExcludeFromCodeCoverage]
public class JournalEntryResponse 
{
    public required string Id { get; set; }
}
