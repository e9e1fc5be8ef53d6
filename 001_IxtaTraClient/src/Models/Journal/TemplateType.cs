using System.Runtime.Serialization;

namespace IxtaTra.Client.Models.Journal;

/// <summary>
/// The wire name of CheckIn is all lowercase, "checkin".
/// </summary>
public enum TemplateType
{
    [EnumMember(Value = "suggestion")]
    Suggestion,

    [EnumMember(Value = "checkin")]
    CheckIn,

    // Names the app reads; declared last, so the wire keeps the values above.
    Journal = Suggestion,
    Chat = CheckIn,
    Checkin = CheckIn
}
