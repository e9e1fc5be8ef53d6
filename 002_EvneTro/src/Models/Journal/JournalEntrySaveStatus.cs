/*
 * Distinguishes a saved journal entry from four template kinds, numbered from zero.
 */
namespace EvneTro.Models.Journal;

public enum JournalEntrySaveStatus
{
    Saved,

    EmptyTemplate,

    CheckinTemplate,

    SuggestionTemplate,

    LessonTemplate
}
