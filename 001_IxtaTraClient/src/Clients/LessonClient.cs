/*
 * Implements ILessonClient by turning each call into one request through the injected
 * IApiConnector, with relative paths built by CareApiLessonEndpoints. Reads use GET. A progress
 * update POSTs an empty body. Duplicating and assigning PATCH a small request object built from
 * the string argument. The connector holds every transport concern, and the class only keeps the
 * reference passed to its constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Requests;
using IxtaTra.Client.Requests.Lesson;
using IxtaTra.Client.Responses;
using IxtaTra.Client.Responses.Lesson;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public class LessonClient : ILessonClient
{
    /// <summary>
    /// Shared by every method; it is set once in the constructor and never replaced.
    /// </summary>
    readonly IApiConnector _client;

    public LessonClient(IApiConnector client)
    {
        _client = client;
    }
    
    public Task<GetAssignedLessonsResponse> GetAssignedLessonsAsync(CancellationToken cancellationToken = default)
    {
        return _client.GetAsync<GetAssignedLessonsResponse>(CareApiLessonEndpoints.GetAssignedLessons, cancellationToken);
    }

    public Task<LessonResponse> FetchLessonByIdAsync(MongoDB.Bson.ObjectId lessonId, CancellationToken cancellationToken = default)
    {
        return _client.GetAsync<LessonResponse>(CareApiLessonEndpoints.FetchLessonById(lessonId), cancellationToken);
    }
    
    public Task<UpdateLessonProgressResponse> UpdateLessonProgressAsync(MongoDB.Bson.ObjectId lessonId, MongoDB.Bson.ObjectId currentStepId, CancellationToken cancellationToken = default)
    {
        var relativePath = CareApiLessonEndpoints.UpdateLessonProgress(lessonId, currentStepId);
        // Both ids are carried by the path built above, so the shared EmptyRequest.Instance is
        // sent as the POST body.
        return _client.PostAsync<EmptyRequest,UpdateLessonProgressResponse>(relativePath, EmptyRequest.Instance, cancellationToken);
        
    }
    
    public Task<DuplicateLessonResponse> DuplicateLessonAsync(MongoDB.Bson.ObjectId lessonId, string organizationId, CancellationToken cancellationToken = default)
    {
        var relativePath = CareApiLessonEndpoints.DuplicateLesson(lessonId);
        // The organization id goes in the PATCH body, while the lesson id goes in the path.
        var request = new DuplicateLessonRequest(organizationId);
        
        return _client.PatchAsync<DuplicateLessonRequest, DuplicateLessonResponse>(relativePath, request, cancellationToken);
    }

    public Task<AssignLessonResponse> AssignLessonToSelfAsync(string userId, MongoDB.Bson.ObjectId lessonId, CancellationToken cancellationToken = default)
    {
        var relativePath = CareApiLessonEndpoints.AssignLesson(lessonId);
        // Same split as duplication: the lesson id is in the path and the user id is in the body.
        var request = new AssignLessonRequest(userId);
        
        return _client.PatchAsync<AssignLessonRequest, AssignLessonResponse>(relativePath, request, cancellationToken);
    }
    
    public Task<SearchLessonsResponse> SearchLessonsAsync(
        LessonsSearchRequest request,
        CancellationToken cancellationToken = default)
    {
        // Only SearchTerm is read from the request and handed to the path builder; a null request
        // throws NullReferenceException here.
        var relativePath = CareApiLessonEndpoints.SearchLessons(request.SearchTerm);
        return _client.GetAsync<SearchLessonsResponse>(relativePath, cancellationToken);
    }
}
