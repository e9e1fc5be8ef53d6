using System.Collections.Immutable;
using IxtaTra.Client.Models.Journal;
using EvneTro.ViewModels;

namespace EvneTro.PageModels.Journal;

public static class JournalEntryHelperExtensions
{
    /// <summary>
    /// One response per check-in item, holding the indices of its selected options.
    /// </summary>
    public static SequenceEquatableImmutableList<PromptResponse> GetPromptResponses(this IEnumerable<CheckinItemViewModel> items)
    {
        return items
            .Select(item => new PromptResponse((item.Options ?? [])
                .Select((option, index) => (option, index))
                .Where(pair => pair.option.IsSelected)
                .Select(pair => pair.index)
                .ToSequenceEquatableImmutableList()))
            .ToSequenceEquatableImmutableList();
    }

    /// <summary>
    /// Gives each key a target in turn, starting over when the targets run out.
    /// </summary>
    public static Dictionary<TKey, TTarget> MapToTargetList<TKey, TTarget>(this IEnumerable<TKey> keys, IReadOnlyList<TTarget> targets)
        where TKey : notnull
    {
        return keys.Distinct()
            .Select((key, index) => (key, target: targets[index % targets.Count]))
            .ToDictionary(pair => pair.key, pair => pair.target);
    }

    public static string ToGeneralString(this DateTime dateTime) => dateTime.ToString("g", CultureInfo.CurrentCulture);
}
