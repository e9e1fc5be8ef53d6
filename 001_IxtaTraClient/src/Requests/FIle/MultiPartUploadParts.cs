/*
 * Request records for starting and completing a multipart file upload, where each completed part
 * pairs its number with an ETag serialized as "etag".
 */
using System.Text.Json.Serialization;

namespace IxtaTra.Client.Requests.FIle;

public record MultipartUploadPartCompletion(int PartNumber, [property: JsonPropertyName("etag")] string ETag);

public record CompleteMultipartUploadRequest(string FileName, MongoDB.Bson.ObjectId FileId, string UploadId, MultipartUploadPartCompletion[] Parts);

public record CreateMultipartUploadRequest(string FileName, int Parts);
