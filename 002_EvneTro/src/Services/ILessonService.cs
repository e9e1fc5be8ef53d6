/*
 * Handles lesson operations: loading assigned lessons, fetching one by id, updating progress,
 * self-assigning and searching, all asynchronous and cancellable.
 */
using EvneTro.Models.Lesson;
using EvneTro.ViewModels;
using MongoDB.Bson;
using IxtaTra.Client.Responses.Lesson;

namespace EvneTro.Services;

public interface ILessonService
{
    Task<List<LessonViewModel>> LoadAssignedLessonsAsync(CancellationToken cancellationToken = default);

    Task<LessonModel> FetchLessonByIdAsync(ObjectId lessonId, CancellationToken cancellationToken = default);

    Task<UpdateLessonProgressResponse?> UpdateLessonProgressAsync(ObjectId lessonId, ObjectId currentStepId, CancellationToken cancellationToken = default);

    /// <summary>
    /// The nullable tuple carries an assignment id and an optional content id, or the whole result
    /// is null.
    /// </summary>
    Task<(ObjectId AssignmentId, ObjectId? ContentId)?> SelfAssignLessonAsync(ObjectId lessonId, CancellationToken cancellationToken = default);

    Task<List<LessonViewModel>> SearchLessonsAsync(string searchTerm, CancellationToken cancellationToken = default);
}
