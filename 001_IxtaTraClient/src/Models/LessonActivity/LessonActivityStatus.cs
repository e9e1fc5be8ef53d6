/*
 * Gives each lesson activity state the string it is serialized as through EnumMember.
 */
using System.Runtime.Serialization;

namespace IxtaTra.Client.Models.LessonActivity;

public enum LessonActivityStatus
{
    [EnumMember(Value = "completed")]
    Completed,
    /// <summary>
    /// InProgress is sent and read as "not_completed".
    /// </summary>
    [EnumMember(Value = "not_completed")]
    InProgress,
    [EnumMember(Value = "repeat_completed")]
    RepeatCompleted
}
