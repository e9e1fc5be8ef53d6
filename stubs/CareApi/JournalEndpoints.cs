// Stands in for the care API server: journal entries, their files, sharing, templates and comments.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc;
using static CareApi.CareApiServer;

namespace CareApi;

public static class JournalEndpoints
{
    public sealed record EntryBody(
        string? Id, DateTime? CreatedAt, DateTime? UpdatedAt, DateTime? ContentUpdatedAt, string? Title, string? Body, string? Status,
        List<string>? Files, List<string>? SharedWith, List<string>? Tags, JsonNode? TemplateFeedback);
    public sealed record ShareBody(DateTime? SharedOn, List<string>? SharedWith);
    public sealed record DeleteBody(DateTime? DeletedAt);
    public sealed record CommentBody(string? Id, DateTime? CreatedAt, string? Body, List<string>? Files, List<string>? Tags);

    public static void Map(RouteGroupBuilder authed, Store store)
    {
        IResult? Check(JournalEntry? entry, User caller, bool ownerOnly) =>
            entry is null ? NotFound("Journal entry")
            : entry.OwnerId == caller.Id || !ownerOnly && entry.SharedWith.Contains(caller.Id) ? null
            : Forbidden("Journal entry");

        IResult? Apply(JournalEntry entry, EntryBody body)
        {
            if (string.IsNullOrWhiteSpace(body.Title))
            {
                return Error(400, "InvalidTitle", "A title is required");
            }
            if (body.Status?.ToLowerInvariant() is not ("draft" or "saved"))
            {
                return Error(400, "InvalidStatus", "Status must be draft or saved");
            }

            entry.EntryStatus = body.Status.ToLowerInvariant();
            entry.Content = new EntryContent
            {
                UpdatedAt = body.ContentUpdatedAt ?? store.Now, Title = body.Title, Body = body.Body, Files = body.Files ?? [], Tags = body.Tags ?? [],
            };
            entry.SharedWith = body.SharedWith ?? entry.SharedWith;
            entry.TemplateFeedback = body.TemplateFeedback;
            entry.UpdatedAt = store.Now;
            return null;
        }

        authed.MapPost("/journal/entry", (EntryBody body, HttpContext context) =>
        {
            var caller = context.Caller();
            var entry = store.Entries.FirstOrDefault(e => e.Id == body.Id);
            if (entry is not null && entry.OwnerId != caller.Id)
            {
                return Forbidden("Journal entry");
            }

            entry ??= new JournalEntry { Id = body.Id ?? Store.NewId(), OwnerId = caller.Id, CreatedAt = body.CreatedAt ?? store.Now };
            if (Apply(entry, body) is { } error)
            {
                return error;
            }
            if (!store.Entries.Contains(entry))
            {
                store.Entries.Add(entry);
            }

            return Results.Ok(new { entry.Id });
        });

        authed.MapPatch("/journal/entry/{id}", (string id, EntryBody body, HttpContext context) =>
        {
            var entry = store.Entries.FirstOrDefault(e => e.Id == id);
            return Check(entry, context.Caller(), true) ?? Apply(entry!, body) ?? Results.Ok(new { entry!.Id });
        });

        authed.MapGet("/journal/entry", (DateTimeOffset? updatedAtAfter, HttpContext context) => new
        {
            JournalEntries = store.Entries
                .Where(e => e.OwnerId == context.Caller().Id && (updatedAtAfter is null || e.UpdatedAt > updatedAtAfter.Value.UtcDateTime))
                .OrderBy(e => e.UpdatedAt),
        });

        authed.MapGet("/journal/entry/template", () => new { JournalTemplates = store.JournalTemplates });

        authed.MapGet("/journal/entry/{id}", (string id, HttpContext context) =>
        {
            var entry = store.Entries.FirstOrDefault(e => e.Id == id);
            if (Check(entry, context.Caller(), false) is { } error)
            {
                return error;
            }

            var node = JsonSerializer.SerializeToNode(entry, Store.Json)!.AsObject();
            node["fileUrls"] = JsonSerializer.SerializeToNode(entry!.Content.Files.Select(f => store.Files.TryGetValue(f, out var file)
                ? new { Id = f, Url = (string?)$"{context.BaseUrl()}/files/{f}", Type = (string?)OtherEndpoints.FileType(file.ContentType) }
                : new { Id = f, Url = (string?)null, Type = (string?)null }), Store.Json);
            return Results.Json(node);
        });

        authed.MapPost("/journal/entry/{id}/share", (string id, ShareBody body, HttpContext context) =>
        {
            var entry = store.Entries.FirstOrDefault(e => e.Id == id);
            if (Check(entry, context.Caller(), true) is { } error)
            {
                return error;
            }
            if (body.SharedWith?.FirstOrDefault(u => !context.Caller().AssociatedUserIds.Contains(u)) is { } stranger)
            {
                return Error(400, "InvalidShareTarget", $"User {stranger} is not associated with this account");
            }

            (entry!.SharedWith, entry.SharedOn, entry.UpdatedAt) = (body.SharedWith ?? [], body.SharedOn ?? store.Now, store.Now);
            return Results.Ok();
        });

        authed.MapDelete("/journal/entry/{id}", (string id, [FromBody] DeleteBody body, HttpContext context) =>
        {
            var entry = store.Entries.FirstOrDefault(e => e.Id == id);
            if (Check(entry, context.Caller(), true) is { } error)
            {
                return error;
            }

            (entry!.DeletedAt, entry.UpdatedAt) = (body.DeletedAt ?? store.Now, store.Now);
            return Results.Ok();
        });

        authed.MapGet("/journal/entry/{id}/comment", (string id, HttpContext context) =>
            Check(store.Entries.FirstOrDefault(e => e.Id == id), context.Caller(), false)
            ?? Results.Ok(new { Comments = store.Comments.Where(c => c.JournalId == id).OrderBy(c => c.CreatedAt) }));

        authed.MapPost("/journal/entry/{id}/comment", (string id, CommentBody body, HttpContext context) =>
        {
            var caller = context.Caller();
            var entry = store.Entries.FirstOrDefault(e => e.Id == id);
            if (Check(entry, caller, false) is { } error)
            {
                return error;
            }
            if (string.IsNullOrWhiteSpace(body.Body))
            {
                return Error(400, "InvalidComment", "A comment needs a body");
            }

            var comment = store.Comments.FirstOrDefault(c => c.Id == body.Id && c.JournalId == id);
            if (comment is null)
            {
                comment = new Comment { Id = body.Id ?? Store.NewId(), JournalId = id, OwnerId = caller.Id, CreatedAt = body.CreatedAt ?? store.Now };
                store.Comments.Add(comment);
                entry!.CommentCount++;
                entry.UpdatedAt = store.Now;
                foreach (var userId in entry.SharedWith.Append(entry.OwnerId).Where(u => u != caller.Id).Distinct())
                {
                    store.Notify(userId, "newJournalComment",
                        journalComment: new { comment.Id, AuthorId = caller.Id, Author = $"{caller.FirstName} {caller.LastName}".Trim(), Comment = body.Body },
                        journalEntry: new { entry.Id, entry.Content.Title });
                }
            }
            else if (comment.OwnerId != caller.Id)
            {
                return Forbidden("Comment");
            }

            (comment.Body, comment.Files, comment.Tags, comment.UpdatedAt) = (body.Body, body.Files ?? [], body.Tags ?? [], store.Now);
            return Results.Ok(new { comment.Id });
        });

        authed.MapDelete("/journal/entry/{journalId}/comment/{commentId}", (string journalId, string commentId, [FromBody] DeleteBody body, HttpContext context) =>
        {
            var comment = store.Comments.FirstOrDefault(c => c.Id == commentId && c.JournalId == journalId);
            if (comment is null)
            {
                return NotFound("Comment");
            }
            if (comment.OwnerId != context.Caller().Id)
            {
                return Forbidden("Comment");
            }

            if (comment.DeletedAt is null)
            {
                var entry = store.Entries.First(e => e.Id == journalId);
                (entry.CommentCount, entry.UpdatedAt) = (entry.CommentCount - 1, store.Now);
            }

            (comment.DeletedAt, comment.UpdatedAt) = (body.DeletedAt is { Year: > 1 } at ? at : store.Now, store.Now);
            return Results.Ok();
        });
    }
}
