/*
 * Only OrganizationId can be set; the copy always comes out not sharable, with no parent and
 * publish status "published".
 */
namespace IxtaTra.Client.Requests.Lesson;

public readonly record struct DuplicateLessonRequest(string OrganizationId)
{
    public string OrganizationId { get; init; } = OrganizationId;

    public bool Sharable { get; private init; } = false;

    public string? ParentId { get; private init; } = null;

    public string PublishStatus { get; private init; } = "published";
}
