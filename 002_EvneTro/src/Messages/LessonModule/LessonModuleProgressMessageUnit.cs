namespace EvneTro.Messages.LessonModule;

/// <summary>
/// Observable struct of any changes for <see cref="LessonModuleProgress"/>
/// </summary>
public readonly record struct LessonModuleProgressMessageUnit;
