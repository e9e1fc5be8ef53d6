/*
 * File kinds for journal content, each serialized as the lowercase string in its EnumMember
 * attribute.
 */
using System.Runtime.Serialization;

namespace IxtaTra.Client.Models.Journal;

public enum CareFileType
{
    [EnumMember(Value = "video")]
    Video,

    [EnumMember(Value = "image")]
    Image,

    [EnumMember(Value = "audio")]
    Audio,

    [EnumMember(Value = "other")]
    Other
}
