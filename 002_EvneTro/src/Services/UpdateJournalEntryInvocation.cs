/*
 * Queued journal entry update, with the same fields as its request.
 */
using IxtaTra.Client.Requests.Journal;

namespace EvneTro.Services;

[DeferredInvocationType("UpdateJournalEntry")]
public record UpdateJournalEntryInvocation : JournalEntryUpdateRequest;
