namespace EvneTro.Messages.Lesson;

/// <summary>
/// Observable struct of any changes for <see cref="LessonProgress"/>
/// </summary>
public readonly record struct LessonProgressMessageUnit;
