using MongoDB.Bson;

namespace IxtaTra.Client.Responses.File;

public class FileUploadResponse
{
    /// <summary>
    /// ObjectId is a value type; required stops it from silently staying ObjectId.Empty.
    /// </summary>
    public required ObjectId Id { get; set; }
}
