using MongoDB.Bson;

namespace EvneTro.Services;

/// <summary>
/// An invocation to attempt to upload a file
/// </summary>
/// <param name="FileId">The ID of the file to upload</param>
/// <param name="Cancel">If true, cancel the upload instead</param>
[DeferredInvocationType("UploadFile")]
public record UploadFileInvocation(ObjectId FileId, bool Cancel = false);
