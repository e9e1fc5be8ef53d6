using IxtaTra.Client.Models.Journal;

namespace EvneTro.PageModels.Journal;

/// <summary>
/// A new journal entry built from a suggestion or check-in template.
/// </summary>
public sealed record NewEntryFromTemplateIntent(JournalTemplate JournalTemplate);
