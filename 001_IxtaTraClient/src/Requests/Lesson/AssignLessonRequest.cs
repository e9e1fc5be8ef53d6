/*
 * One user id fills UserId, AssignedToId and AssignedById; changing UserId later with a with
 * expression leaves the other two unchanged.
 */
namespace IxtaTra.Client.Requests.Lesson;

public readonly record struct AssignLessonRequest(string UserId)
{
    public string UserId { get; init; } = UserId;

    public string AssignedToId { get; private init; } = UserId;

    public string AssignedById { get; private init; } = UserId;
}
