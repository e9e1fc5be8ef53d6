using System.Runtime.Serialization;

namespace IxtaTra.Client.Models.Journal;

/// <summary>
/// The wire names are hyphenated; selection mode decides single pick, multi pick or free text.
/// </summary>
public enum CheckinPromptSelectionMode
{
    [EnumMember(Value = "single-selection")]
    SingleSelection,

    [EnumMember(Value = "multiple-selection")]
    MultipleSelection,

    [EnumMember(Value = "text")]
    Text,

    // A name the app reads; declared last, so the wire keeps "multiple-selection".
    MultiSelect = MultipleSelection
}
