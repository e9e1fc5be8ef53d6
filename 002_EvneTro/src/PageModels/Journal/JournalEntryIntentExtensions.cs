using IxtaTra.Client.Models.Journal;
using EvneTro.Models.Journal;
using MongoDB.Bson;

namespace EvneTro.PageModels.Journal;

public static class JournalEntryIntentExtensions
{
    /// <summary>
    /// An empty id opens a blank entry; any other id an entry already saved.
    /// </summary>
    public static JournalEntrySaveStatus GetJournalEntryType(this LoadEntryIntent intent) =>
        intent.JournalEntryId == ObjectId.Empty ? JournalEntrySaveStatus.EmptyTemplate : JournalEntrySaveStatus.Saved;

    public static JournalEntrySaveStatus GetJournalEntryType(this NewEntryFromTemplateIntent intent) =>
        intent.JournalTemplate.Type == TemplateType.Suggestion
            ? JournalEntrySaveStatus.SuggestionTemplate
            : JournalEntrySaveStatus.CheckinTemplate;
}
