/*
 * Carries the text that lessons are searched by, as one field.
 */
namespace IxtaTra.Client.Requests.Lesson;

public readonly record struct LessonsSearchRequest(string SearchTerm);
