/*
 * Lesson kinds; with no EnumMember attributes, serialization uses the serializer's default naming.
 */
namespace IxtaTra.Client.Models.Lesson;

public enum LessonType
{
    Task,
    Group
}
