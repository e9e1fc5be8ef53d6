using IxtaTra.Client.Models.Journal;
using EvneTro.Models.Journal;
using EvneTro.ViewModels;
using MongoDB.Bson;
using System.Collections.Immutable;
using System.Linq;

namespace EvneTro.PageModels.Journal;

public static class JournalEntryPageModelExtensions
{
    /// <summary>
    /// <para>
    /// Determines whether the <paramref name="model"/> contains changes that are eligible for auto-save.
    /// </para>
    /// </summary>
    /// <param name="model">The <see cref="JournalEntryPageModel"/> to check.</param>
    /// <param name="journalTemplateTitle">Optional title from the journal template to compare against.</param>
    /// <returns>
    /// <para>- false: when the <paramref name="model"/> contains unsaved changes that are not eligible for auto-save.</para>
    /// <para>- true: when the <paramref name="model"/> contains unsaved changes that are eligible for auto-save.</para>
    /// </returns>
    public static bool CanAutoSave(this JournalEntryPageModel model, string? journalTemplateTitle)
    {
        // Shared entries always qualify for auto-save, whatever their save status.
        if (model.IsShared)
            return true;

        // Suggestion, check-in and empty templates auto-save only once the user has changed
        // something beyond the prefilled template, so such an untouched entry is never stored. An
        // entry started after a lesson is always kept.
        return model.EntrySaveStatus switch
        {
            JournalEntrySaveStatus.Saved => true,
            JournalEntrySaveStatus.CheckinTemplate => !string.IsNullOrWhiteSpace(model.Body)
                                               || journalTemplateTitle != model.Title
                                               || model.CheckinItems.SelectMany(ch => ch.Options).Any(o => o.IsSelected),
            JournalEntrySaveStatus.SuggestionTemplate => !string.IsNullOrWhiteSpace(model.Body) 
                                                   || journalTemplateTitle != model.Title
                                                   || model.MediaFiles.Count > 0,
            JournalEntrySaveStatus.LessonTemplate => true,
            JournalEntrySaveStatus.EmptyTemplate => !string.IsNullOrWhiteSpace(model.Body)
                                                 || !string.IsNullOrWhiteSpace(model.Title)
                                                 || model.MediaFiles.Count > 0,
            _ => throw new ArgumentOutOfRangeException(nameof(model)),
        };
    }

    /// <summary>
    /// Checks whether the <see cref="JournalEntryPageModel"/> has unsaved changes.
    /// </summary>
    /// <param name="model">The <see cref="JournalEntryPageModel"/> model to check for changes.</param>
    /// <param name="loadedEntry">The loaded entry for comparison</param>
    /// <returns>True if there are unsaved changes; otherwise, false.</returns>
    public static bool IsUpdateRequired(this JournalEntryPageModel model, JournalEntry loadedEntry)
    {
        if (model.Title != loadedEntry.Content.Title)
            return true;

        if (model.Body != loadedEntry.Content.Body)
            return true;

        // A null file list on the loaded entry counts as zero files.
        var loadedEntryFilesCount = loadedEntry.Content.Files?.Count ?? 0;
        var updatedModelFilesCount = model.MediaFiles.Count;

        if (loadedEntryFilesCount != updatedModelFilesCount)
            return true;

        // File ids are compared in order, so reordering the same files also counts as a change;
        // this runs only when the counts match.
        var fileIdsList = loadedEntry.Content.Files;
        var fileIdsEnumerable = model.MediaFiles.Select(updatedFile => updatedFile.Id);
        if (fileIdsList != null 
          && !fileIdsList.SequenceEqual(fileIdsEnumerable.ToSequenceEquatableImmutableList()))
            return true;

        // Check-in responses are compared only when the model carries template feedback.
        if (model.TemplateFeedback is not null
          && !model.CheckinItems.GetPromptResponses().Equals(loadedEntry.TemplateFeedback.PromptResponses))
            return true;

        return false;
    }
}
