namespace IxtaTra.Client.Responses.File;

/// <summary>
/// Each part is uploaded to its own pre-signed Url; FileName is sent back when completing.
/// </summary>
public class CreateMultipartUploadResponse
{
    public required string UploadId { get; set; }
    public required string FileName { get; set; }
    public required IReadOnlyList<MultipartUploadPart> Parts { get; set; }
}
