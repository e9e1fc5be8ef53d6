/*
 * Contract for lesson calls: listing assigned lessons, fetching one by id, recording progress,
 * duplicating, assigning to oneself and searching.
 */
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Requests.Lesson;
using IxtaTra.Client.Responses;
using IxtaTra.Client.Responses.Lesson;
using MongoDB.Bson;

namespace IxtaTra.Client.Clients;

public interface ILessonClient{
    Task<GetAssignedLessonsResponse> GetAssignedLessonsAsync(CancellationToken cancellationToken = default);
    Task<LessonResponse> FetchLessonByIdAsync(ObjectId lessonId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Progress is recorded as the id of the step the user is currently on, alongside the lesson
    /// id.
    /// </summary>
    Task<UpdateLessonProgressResponse> UpdateLessonProgressAsync(ObjectId lessonId, ObjectId currentStepId, CancellationToken cancellationToken = default);
    Task<DuplicateLessonResponse> DuplicateLessonAsync(ObjectId lessonId, string organizationId, CancellationToken cancellationToken = default);
    /// <summary>
    /// The caller supplies the user id; LessonClient wraps it in the request body.
    /// </summary>
    Task<AssignLessonResponse> AssignLessonToSelfAsync(string userId, ObjectId lessonId, CancellationToken cancellationToken = default);
    Task<SearchLessonsResponse> SearchLessonsAsync(LessonsSearchRequest request, CancellationToken cancellationToken = default);
}
