/*
 * Categories of journal template content; the EnumMember values give the serialized strings, for
 * example Challenges as "challenges".
 */
using System.Runtime.Serialization;

namespace IxtaTra.Client.Models.Journal;

public enum TemplateContentCategory
{
    [EnumMember(Value = "success")]
    Success,

    [EnumMember(Value = "challenges")]
    Challenges,

    [EnumMember(Value = "connection")]
    Connection,

    [EnumMember(Value = "reflection")]
    Reflection,

    [EnumMember(Value = "plan")]
    Plan
}
