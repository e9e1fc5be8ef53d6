namespace EvneTro.ViewModels;

/// <summary>
/// Marks the view models that list lessons.
/// </summary>
public interface ILessonsViewModel;
