/*
 * Builds journal API routes, embedding ObjectIds through their string form and, for listing, an
 * optional timestamp filter.
 */
using System.Net;
using IxtaTra.Client.Requests.Journal;
using MongoDB.Bson;

namespace IxtaTra.Client.Constants;

public static class CareApiJournalEndpoints
{
    public const string JournalEntryEndpoint = "/journal/entry";
    public const string JournalTemplateEndpoint = "/journal/entry/template";

    public static string GetJournalEntryEndpoint(ObjectId id) => $"/journal/entry/{id}";

    public static string UpdateJournalEntryEndpoint(ObjectId id) => $"/journal/entry/{id}";

    public static string ShareJournalEntryEndpoint(ObjectId id) => $"/journal/entry/{id}/share";

    public static string DeleteJournalEntryEndpoint(ObjectId id) => $"/journal/entry/{id}";

    public static string JournalCommentEndpoint(ObjectId id) => $"/journal/entry/{id}/comment";

    public static string JournalCommentDeleteEndpoint(ObjectId journalId, ObjectId commentId) =>
        $"/journal/entry/{journalId}/comment/{commentId}";

    public static string JournalEntryGetRequestEndpoint(JournalEntryGetRequest request)
    {
        // No filter gives the plain collection route, which is identical to the create route.
        if (request.UpdatedAtAfter == null)
        {
            return JournalEntryEndpoint;
        }
        else
        {
            // The round-trip "o" format keeps full precision and any zone marker. UrlEncode turns
            // colons into %3A and a plus offset sign into %2B, so the value survives in the query.
            return
                $"{JournalEntryEndpoint}?updatedAtAfter={WebUtility.UrlEncode(request.UpdatedAtAfter.Value.ToString("o"))}";
        }
    }
}
