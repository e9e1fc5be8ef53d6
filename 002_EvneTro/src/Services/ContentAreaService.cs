/*
 * Loads lessons grouped by content area from the API and maps them into view models, either for
 * all areas or for one area given by ID. Both methods handle errors the same way: unless the
 * caller cancelled, the failure is shown as a toast, reported to Sentry, and an empty list is
 * returned, so a failed request raises no exception. When the caller has requested cancellation,
 * the filter does not match and the exception passes on.
 */
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models;
using IxtaTra.Client.Models.ContentArea;
using IxtaTra.Client.Models.Lesson;
using EvneTro.I18n;
using EvneTro.Services;
using EvneTro.ViewModels.ContentArea;
using DevExpress.Maui.Core.Internal;
using Sentry;

namespace EvneTro.Services;

/// <inheritdoc />
public sealed class ContentAreaService : IContentAreaService
{
    private readonly IContentAreaClient _contentAreaClient;
    private readonly IToastService _toastService;
    private readonly IHub _sentryClient;

    /// <summary>
    /// Instantiates the <see cref="ContentAreaService"/>.
    /// </summary>
    /// <param name="contentAreaClient">A client to access the content area entities in the API.</param>
    /// <param name="toastService">A service to show toasts</param>
    /// <param name="sentryClient">A client to capture exceptions with Sentry</param>
    public ContentAreaService(IContentAreaClient contentAreaClient, IToastService toastService, IHub sentryClient)
    {
        _contentAreaClient = contentAreaClient;
        _toastService = toastService;
        _sentryClient = sentryClient;
    }

    /// <inheritdoc />
    public async Task<IReadOnlyList<LessonsContentAreaViewModel>> GetContentAreasLessonsAsync(
        CancellationToken cancellationToken = default)
    {
        try
        {
            // Each lesson gets its own LessonContentArea, built from the enclosing area's ID and
            // title. Each area's lessons become an observable collection, so bound UI follows
            // later additions and removals.
            return (await _contentAreaClient.GetContentAreasLessonsAsync(cancellationToken))
                .ContentAreas.Select(area => new LessonsContentAreaViewModel
                {
                    Id = area.Id,
                    Title = area.Title,
                    Lessons = area.Lessons.Select(lesson => new ContentAreaLessonViewModel
                        {
                            Id = lesson.Id,
                            ContentArea = new LessonContentArea(area.Id, area.Title),
                            RootContentId = lesson.RootContentId,
                            Title = lesson.Title,
                            Description = lesson.Description,
                            IsAssignedByStaff = lesson.IsAssignedByStaff,
                            IsLibraryLesson = lesson.IsLibraryLesson,
                            CurrentStepId = lesson.CurrentStepId,
                            CompletionPercentage = lesson.CompletionPercentage
                        })
                        .ToObservableCollection()
                })
                .ToList();
        }
        catch (Exception e) when (!cancellationToken.IsCancellationRequested)
        {
            // An unreachable server shows the no-internet message. Every other error shows the
            // generic message; a cancellation goes back to the caller that asked for it.
            _toastService.Show(e is ApiException { ErrorType: ApiErrorType.UnreachableServer }
                ? Texts.NoInternetConnection
                : Texts.GenericErrorMessage);
            _sentryClient.CaptureException(e);
            // Callers see the same empty list as when the server has no content areas.
            return [];
        }
    }

    /// <inheritdoc />
    public async Task<IReadOnlyList<ContentAreaLessonViewModel>> GetContentAreaLessonsAsync(
        string areaId, string areaTitle, CancellationToken cancellationToken = default)
    {
        try
        {
            // Here each lesson's area ID and title come from the caller's arguments, not from the
            // response. The result is a plain list of lessons, not grouped by area.
            return (await _contentAreaClient.GetContentAreaLessonsAsync(areaId, cancellationToken))
                .Lessons.Select(lesson => new ContentAreaLessonViewModel
                    {
                        Id = lesson.Id,
                        ContentArea = new LessonContentArea(areaId, areaTitle),
                        RootContentId = lesson.RootContentId,
                        Title = lesson.Title,
                        Description = lesson.Description,
                        IsAssignedByStaff = lesson.IsAssignedByStaff,
                        IsLibraryLesson = lesson.IsLibraryLesson,
                        CurrentStepId = lesson.CurrentStepId,
                        CompletionPercentage = lesson.CompletionPercentage
                    })
                .ToList();
        }
        catch (Exception e) when (!cancellationToken.IsCancellationRequested)
        {
            _toastService.Show(e is ApiException { ErrorType: ApiErrorType.UnreachableServer }
                ? Texts.NoInternetConnection
                : Texts.GenericErrorMessage);
            _sentryClient.CaptureException(e);
            return [];
        }
    }
}
