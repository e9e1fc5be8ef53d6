using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Requests.LessonActivity;

namespace EvneTro.Services;

/// <summary>
/// Represents an invocation of the CreateLessonActivity method with deferred execution support
/// </summary>
[DeferredInvocationType("CreateLessonActivity")]
public record CreateLessonActivityInvocation : CreateLessonActivityRequest
{
    /// <summary>
    /// Record copy constructor used by with-expressions; the attribute says required members come
    /// from the copied instance.
    /// </summary>
    [SetsRequiredMembers]
    protected CreateLessonActivityInvocation(CreateLessonActivityInvocation original) 
        : base(original)
    {
    }

    public CreateLessonActivityInvocation() : base()
    {
    }
}
