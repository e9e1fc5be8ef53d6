// Stands in for the care API server: notifications, device registration, files and multipart uploads, app info and error dumps.
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;
using static CareApi.CareApiServer;

namespace CareApi;

public static class OtherEndpoints
{
    public sealed record DeviceBody(string? DeviceToken, string? Platform);
    public sealed record PartBody(int PartNumber, string? ETag);
    public sealed record CompleteBody(string? FileName, string? FileId, string? UploadId, List<PartBody>? Parts);

    private static readonly FileExtensionContentTypeProvider ContentTypes = new();

    public static string FileType(string contentType) => contentType.Split('/')[0] switch
    {
        "image" => "image",
        "video" => "video",
        "audio" => "audio",
        _ => "other",
    };

    private static string ContentTypeOf(string fileName) =>
        ContentTypes.TryGetContentType(fileName, out var type) ? type : "application/octet-stream";

    public static void Map(WebApplication app, RouteGroupBuilder authed, Store store)
    {
        IEnumerable<Notification> Mine(HttpContext context) =>
            store.Notifications.Where(n => n.UserId == context.Caller().Id).OrderByDescending(n => n.CreatedAt);

        authed.MapGet("/notifications", (int? limit, string? beforeNotificationId, HttpContext context) =>
        {
            var mine = Mine(context);
            if (beforeNotificationId is not null)
            {
                var cursor = mine.FirstOrDefault(n => n.Id == beforeNotificationId);
                if (cursor is null)
                {
                    return NotFound("Notification");
                }

                mine = mine.Where(n => n.CreatedAt < cursor.CreatedAt);
            }

            return Results.Ok(new { Notifications = mine.Take(limit ?? 50) });
        });

        authed.MapGet("/notifications/unread", (HttpContext context) => new { Notifications = Mine(context).Where(n => n.ViewedAt is null) });

        authed.MapGet("/notifications/read", (HttpContext context) => new { Notifications = Mine(context).Where(n => n.ViewedAt is not null) });

        IResult Mark(string id, HttpContext context, DateTime? viewedAt)
        {
            var notification = store.Notifications.FirstOrDefault(n => n.Id == id);
            if (notification is null)
            {
                return NotFound("Notification");
            }
            if (notification.UserId != context.Caller().Id)
            {
                return Forbidden("Notification");
            }

            notification.ViewedAt = viewedAt;
            return Results.Ok();
        }

        authed.MapPatch("/notifications/read/{id}", (string id, HttpContext context) => Mark(id, context, store.Now));

        authed.MapPatch("/notifications/unread/{id}", (string id, HttpContext context) => Mark(id, context, null));

        authed.MapPost("/notifications/register-user-device", (DeviceBody body, HttpContext context) =>
        {
            if (string.IsNullOrEmpty(body.DeviceToken) || body.Platform is not ("Android" or "iOS"))
            {
                return Error(400, "InvalidDevice", "A device token and a platform (Android or iOS) are required");
            }
            if (!store.Devices.TryAdd(body.DeviceToken, context.Caller().Id))
            {
                return Error(409, "DeviceAlreadyRegistered", "This device token is already registered");
            }

            return Results.Ok();
        });

        authed.MapPost("/files/upload", async (HttpContext context) =>
        {
            var form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
            if (form?.Files.FirstOrDefault() is not { } formFile)
            {
                return Error(400, "NoFile", "The multipart body holds no file");
            }

            using var bytes = new MemoryStream();
            await formFile.CopyToAsync(bytes);
            var file = new StoredFile
            {
                OwnerId = context.Caller().Id, FileName = formFile.FileName, ContentType = ContentTypeOf(formFile.FileName), Bytes = bytes.ToArray(),
            };
            store.Files[file.Id] = file;
            return Results.Ok(new { file.Id, Url = $"{context.BaseUrl()}/files/{file.Id}" });
        }).DisableAntiforgery();

        app.MapGet("/files/{id}", (string id) =>
            store.Files.TryGetValue(id, out var file) ? Results.File(file.Bytes, file.ContentType, file.FileName) : NotFound("File"));

        authed.MapGet("/files/create-multipart-upload", (string? fileName, int parts, HttpContext context) =>
        {
            if (string.IsNullOrEmpty(fileName) || parts is < 1 or > 10000)
            {
                return Error(400, "InvalidUpload", "A file name and 1 to 10000 parts are required");
            }

            var uploadId = Store.NewId();
            var key = $"{uploadId}/{Path.GetFileName(fileName)}";
            store.Uploads[uploadId] = new Upload(context.Caller().Id, key, parts, []);
            return Results.Ok(new
            {
                UploadId = uploadId,
                FileName = key,
                Parts = Enumerable.Range(1, parts).Select(n => new { PartNumber = n, Url = $"{context.BaseUrl()}/uploads/{uploadId}/{n}" }),
            });
        });

        app.MapPut("/uploads/{uploadId}/{partNumber:int}", async (string uploadId, int partNumber, HttpContext context) =>
        {
            if (!store.Uploads.TryGetValue(uploadId, out var upload) || partNumber < 1 || partNumber > upload.Parts)
            {
                return NotFound("Upload part");
            }

            using var bytes = new MemoryStream();
            await context.Request.Body.CopyToAsync(bytes);
            var etag = Convert.ToHexStringLower(MD5.HashData(bytes.ToArray()));
            upload.Received[partNumber] = (bytes.ToArray(), etag);
            context.Response.Headers.ETag = $"\"{etag}\"";
            return Results.Ok();
        });

        authed.MapPost("/files/complete-multipart-upload", (CompleteBody body, HttpContext context) =>
        {
            if (body.UploadId is null || !store.Uploads.TryGetValue(body.UploadId, out var upload) || upload.FileName != body.FileName)
            {
                return NotFound("Upload");
            }
            if (upload.UserId != context.Caller().Id)
            {
                return Forbidden("Upload");
            }

            var parts = (body.Parts ?? []).OrderBy(p => p.PartNumber).ToList();
            if (parts.Count != upload.Parts || parts.Any(p => !upload.Received.TryGetValue(p.PartNumber, out var got) || got.ETag != p.ETag))
            {
                return Error(400, "InvalidPart", "Every part must be uploaded once and named with its ETag");
            }
            if (body.FileId is null || store.Files.TryGetValue(body.FileId, out var existing) && existing.OwnerId != upload.UserId)
            {
                return Error(400, "InvalidFileId", "The file id is missing or taken");
            }

            store.Uploads.Remove(body.UploadId);
            store.Files[body.FileId] = new StoredFile
            {
                Id = body.FileId, OwnerId = upload.UserId, FileName = Path.GetFileName(upload.FileName), ContentType = ContentTypeOf(upload.FileName),
                Bytes = parts.SelectMany(p => upload.Received[p.PartNumber].Bytes).ToArray(),
            };
            return Results.Ok(new { });
        });

        app.MapGet("/app-info/care-companion", () => store.AppInfo);

        authed.MapPost("/deferred-procedures/error/{errorId}", (string errorId, JsonNode? body, HttpContext context, ILogger<Store> log) =>
        {
            store.ErrorDumps[errorId] = new JsonObject { ["userId"] = context.Caller().Id, ["receivedAt"] = store.Now, ["dump"] = body?.DeepClone() };
            log.LogWarning("Deferred procedure error {ErrorId} from {UserId}: {Dump}", errorId, context.Caller().Id, body?.ToJsonString());
            return Results.Ok();
        });
    }
}
