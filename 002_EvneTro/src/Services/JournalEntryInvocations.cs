using IxtaTra.Client.Requests.Journal;

namespace EvneTro.Services;

[DeferredInvocationType("CreateJournalEntry")]
public record CreateJournalEntryInvocation : JournalEntryCreateRequest;

[DeferredInvocationType("UpdateJournalEntry")]
public record UpdateJournalEntryInvocation : JournalEntryUpdateRequest;

[DeferredInvocationType("DeleteJournalEntry")]
public record DeleteJournalEntryInvocation : JournalEntryDeleteRequest;
