using System.Runtime.Serialization;

namespace IxtaTra.Client.Models.Notifications;

public enum DevicePlatform
{
    /// <summary>
    /// No EnumMember here, so a serializer that honours these attributes uses the member names.
    /// </summary>
    Android,
    iOS
}

public enum NotificationType
{
    [EnumMember(Value = "newJournalComment")]
    NewJournalComment,
    [EnumMember(Value = "lessonAssigned")]
    LessonAssigned,
    [EnumMember(Value = "moduleAssigned")]
    ModuleAssigned,
    /// <summary>
    /// Unknown has its own wire value, so it can be sent and received like the other kinds.
    /// </summary>
    [EnumMember(Value = "unknown")]
    Unknown,

    // Push payload names the app reads; declared last, so the wire keeps the values above.
    Journal = NewJournalComment,
    Lesson = LessonAssigned,
    ModuleLesson = ModuleAssigned
}
