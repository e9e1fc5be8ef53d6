using System;

namespace IxtaTra.Client.Requests.Journal;

/// <remarks>
/// Initializes a new instance of the <see cref="JournalEntryGetRequest" /> struct.
/// </remarks>
/// <param name="UpdatedAtAfter">The updated at after.</param>
public readonly record struct JournalEntryGetRequest(DateTime? UpdatedAtAfter);
