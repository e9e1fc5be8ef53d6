using System.Runtime.Serialization;

namespace IxtaTra.Client.Models.Journal;

/// <summary>
/// Draft and saved are the only states. The wire names are lowercase.
/// </summary>
public enum JournalEntryStatus
{
    [EnumMember(Value = "draft")]
    Draft,

    [EnumMember(Value = "saved")]
    Saved,

    // A name the app reads; declared last, so the wire keeps "saved".
    Complete = Saved
}
