/*
 * Queued journal entry deletion that reuses the delete request's fields.
 */
using IxtaTra.Client.Requests.Journal;

namespace EvneTro.Services;

[DeferredInvocationType("DeleteJournalEntry")]
public record DeleteJournalEntryInvocation : JournalEntryDeleteRequest;
