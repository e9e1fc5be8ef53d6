using IxtaTra.Client.Requests.Journal;

namespace EvneTro.Services;

[DeferredInvocationType("CreateJournalEntry")]
public record CreateJournalEntryInvocation : JournalEntryCreateRequest;
