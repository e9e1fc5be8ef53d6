/*
 * Wraps the lesson API client: each method calls the client, maps the result into app models or
 * view models, and turns any exception into an empty list or null so callers do not receive the
 * exception. Every failure path reports to the Sentry hub, except Forbidden and NotFound from a
 * lesson fetch, which only show a toast. The list loads stay silent to the user, while the
 * single-item calls also show a toast chosen by ApiErrorType. Self-assignment chains two client
 * calls: it duplicates the lesson into the user's organization, then assigns that copy.
 */
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models;
using IxtaTra.Client.Models.Lesson;
using IxtaTra.Client.Requests.Lesson;
using IxtaTra.Client.Responses.Lesson;
using EvneTro.Extensions;
using EvneTro.I18n;
using EvneTro.Models.Lesson;
using EvneTro.ViewModels;
using MongoDB.Bson;
using Sentry;
using System.Collections.ObjectModel;
using System.Net;

namespace EvneTro.Services;

public sealed class LessonService : ILessonService
{
    private readonly ILessonClient _client;
    private readonly IAuthenticationService _authService;
    private readonly IHub _sentryClient;
    private readonly IToastService _toastService;

    public LessonService(
        ILessonClient lessonClient,
        IAuthenticationService authService,
        IHub sentryClient,
        IToastService toastService
    )
    {
        _client = lessonClient;
        _authService = authService;
        _sentryClient = sentryClient;
        _toastService = toastService;
    }

    /// <summary>
    /// Returns the user's assigned lessons with module sizes filled in, or an empty list on any
    /// failure. ContainedLessonsCount comes from the lookup that GetModules builds over the same
    /// response. A lesson whose id appears as a key gets that count, and any other lesson gets 0.
    /// For example, a module with id M and a lookup entry M→3 shows 3, while a plain lesson shows
    /// 0.
    /// </summary>
    public async Task<List<LessonViewModel>> LoadAssignedLessonsAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            var response = await _client.GetAssignedLessonsAsync(cancellationToken).ConfigureAwait(false);
            var lessons = response.Lessons;
            var modules = lessons.GetModules();
            return lessons.Select(
                lesson =>
                    new LessonViewModel
                    {
                        Id = lesson.Id,
                        Title = lesson.Title,
                        Description = lesson.Description,
                        IsModule = lesson.IsModule,
                        ModuleId = lesson.ModuleId,
                        RootContentId = lesson.RootContentId,
                        IsAssigned = lesson.IsAssigned,
                        IsSelfAssigned = lesson.IsSelfAssigned,
                        ContentArea = lesson.ContentArea,
                        CurrentStepId = lesson.CurrentStepId,
                        CompletionPercentage = lesson.CompletionPercentage,
                        FirstCompletedDate = lesson.FirstCompletedDate,
                        ContainedLessonsCount = modules.TryGetValue(lesson.Id, out var count) ? count : 0,
                    }
            ).ToList();
        }
        catch (Exception exception)
        {
            // The failure is reported but not shown: there is no toast here, and the caller
            // receives an empty list that looks the same as having no assignments.
            _sentryClient.CaptureException(exception as ApiException ?? exception);
            return [];
        }
    }

    /// <summary>
    /// Builds a LessonModel from the server response with inactive steps dropped, or returns null
    /// after showing a toast when the call fails.
    /// </summary>
    public async Task<LessonModel?> FetchLessonByIdAsync(
        ObjectId lessonId,
        CancellationToken cancellationToken = default
    )
    {
        try
        {
            var response = await _client.FetchLessonByIdAsync(lessonId, cancellationToken);

            // ignore inactive steps
            var activeSteps = response.Steps?.Where(step => step.Active).ToList();

            // Copies each scalar field across one by one, so a field added to the response is not
            // carried over unless it is also listed here.
            var lesson = new LessonModel
            {
                Id = response.Id,
                CreatedAt = response.CreatedAt,
                UpdatedAt = response.UpdatedAt,
                SlugId = response.SlugId,
                Type = response.Type,
                Sharable = response.Sharable,
                SequenceId = response.SequenceId,
                ParentId = response.ParentId,
                Title = response.Title,
                RepertoireId = response.RepertoireId,
                Description = response.Description,
                PublishStatus = response.PublishStatus,
                CreatedById = response.CreatedById,
                AssignedToId = response.AssignedToId,
                OrganizationId = response.OrganizationId,
                DuplicatedFromId = response.DuplicatedFromId,
                StepsAmount = response.StepsAmount,
                LearnerLibraryIndex = response.LearnerLibraryIndex,
                TasksAmount = response.TasksAmount,
                AvailLibraryTaskReflection = response.AvailLibraryTaskReflection,
            };

            // When the response has no Steps at all, Steps keeps whatever LessonModel assigns by
            // default; a present but empty list gives an empty collection.
            if (activeSteps is not null)
            {
                lesson.Steps = new ObservableCollection<StepModel>(activeSteps);
            }

            return lesson;
        }
        catch (Exception exception)
        {
            // Forbidden and NotFound are treated alike as a missing lesson and are not sent to
            // Sentry; the user only sees that the lesson does not exist.
            if (exception is ApiException { StatusCode: HttpStatusCode.Forbidden or HttpStatusCode.NotFound })
            {
                _toastService.Show(Texts.LessonDoesNotExist);
            }
            else
            {
                // Any other failure picks its message by error type: NoInternet gets the
                // connection message, and everything else gets the generic one. The failure is
                // also reported to Sentry.
                _toastService.Show(exception is ApiException { ErrorType: ApiErrorType.NoInternet }
                    ? Texts.NoInternetConnection
                    : Texts.GenericErrorMessage);
                _sentryClient.CaptureException(exception);
            }
        }
        // Reached only from the catch block, because the try returns the lesson.
        return null;
    }

    /// <summary>
    /// Sends currentStepId as the user's position in the lesson and returns the server response, or
    /// null after a toast and a Sentry report on failure.
    /// </summary>
    public async Task<UpdateLessonProgressResponse?> UpdateLessonProgressAsync(
        ObjectId lessonId,
        ObjectId currentStepId,
        CancellationToken cancellationToken = default
    )
    {
        try
        {
            return await _client.UpdateLessonProgressAsync(lessonId, currentStepId, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _toastService.Show(exception is ApiException { ErrorType: ApiErrorType.NoInternet }
                ? Texts.NoInternetConnection
                : Texts.GenericErrorMessage);
            _sentryClient.CaptureException(exception);
        }

        return default;
    }

    /// <summary>
    /// Gives the user a personal copy of a lesson: it duplicates the lesson into the current user's
    /// organization, then assigns that copy, not the original lessonId, to the user. Returns the
    /// assignment id paired with the copy's RootContentId, which may itself be null, or null as a
    /// whole on failure.
    /// </summary>
    public async Task<(ObjectId AssignmentId, ObjectId? ContentId)?> SelfAssignLessonAsync(
        ObjectId lessonId,
        CancellationToken cancellationToken = default
    )
    {
        try
        {
            var user = _authService.CurrentUser;
            var organizationId = user.OrganizationId;
            var userId = user.Id;
            var duplicatedLesson = await _client.DuplicateLessonAsync(lessonId, organizationId, cancellationToken);
            // Must run after the duplicate call because it needs duplicatedLesson.Id; if
            // duplication throws, no assignment is attempted.
            var selfLessonInfo = await _client.AssignLessonToSelfAsync(userId, duplicatedLesson.Id, cancellationToken);
            return (selfLessonInfo.Id, duplicatedLesson.RootContentId);
        }
        catch (Exception exception)
        {
            _toastService.Show(exception is ApiException { ErrorType: ApiErrorType.NoInternet }
                ? Texts.NoInternetConnection
                : Texts.GenericErrorMessage);
            _sentryClient.CaptureException(exception);
            // The whole tuple is nullable, so default here is null rather than a pair of empty
            // ids.
            return default;
        }
    }

    /// <summary>
    /// Runs a server-side search for searchTerm and maps the hits into the same view model as
    /// assigned lessons. Failures are reported and produce an empty list, which cannot be told
    /// apart from no matches.
    /// </summary>
    public async Task<List<LessonViewModel>> SearchLessonsAsync(
        string searchTerm,
        CancellationToken cancellationToken = default
    )
    {
        try
        {
            var response = await _client.SearchLessonsAsync(new LessonsSearchRequest(searchTerm), cancellationToken);
            var lessons = response.Lessons;
            // No module lookup is built here, so ContainedLessonsCount is 0 for every search
            // result, modules included.
            return lessons.Select(
                lesson =>
                    new LessonViewModel
                    {
                        Id = lesson.Id,
                        Title = lesson.Title,
                        Description = lesson.Description,
                        IsModule = lesson.IsModule,
                        ModuleId = lesson.ModuleId,
                        RootContentId = lesson.RootContentId,
                        IsAssigned = lesson.IsAssigned,
                        IsSelfAssigned = lesson.IsSelfAssigned,
                        ContentArea = lesson.ContentArea,
                        CurrentStepId = lesson.CurrentStepId,
                        CompletionPercentage = lesson.CompletionPercentage,
                        FirstCompletedDate = lesson.FirstCompletedDate,
                        ContainedLessonsCount = 0,
                    }
            ).ToList();
        }
        catch (Exception exception)
        {
            _sentryClient.CaptureException(exception as ApiException ?? exception);
            return [];
        }
    }
}
