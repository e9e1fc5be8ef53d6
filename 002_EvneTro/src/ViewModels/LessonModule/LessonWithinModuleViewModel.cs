/*
 * Holds one lesson shown within a module: fixed identity and texts, plus observable progress and
 * current step; IsCompleted holds only at exactly 100 percent.
 */
using MongoDB.Bson;

namespace EvneTro.ViewModels.LessonModule;

public sealed partial class LessonWithinModuleViewModel : ObservableObject
{
    public required ObjectId Id { get; init; }

    public required string Title { get; init; }

    public required string ContentArea { get; init; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsCompleted))]
    private int _completionPercentage;

    [ObservableProperty] private ObjectId? _currentStepId;

    public bool IsCompleted => CompletionPercentage == 100;
}
