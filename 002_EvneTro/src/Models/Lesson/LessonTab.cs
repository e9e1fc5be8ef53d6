/*
 * Names the three lesson tabs: to do, browse and completed.
 */
namespace EvneTro.Models.Lesson;

public enum LessonTab
{
    ToDo,

    Browse,

    Completed
}
