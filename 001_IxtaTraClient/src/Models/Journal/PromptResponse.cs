using System.Collections.Immutable;

namespace IxtaTra.Client.Models.Journal;

/// <summary>
/// Each prompt response the individual has completed
/// </summary>
/// <param name="SelectedValues">The values of the response they selected</param>
public record PromptResponse(
    SequenceEquatableImmutableList<int> SelectedValues
);
