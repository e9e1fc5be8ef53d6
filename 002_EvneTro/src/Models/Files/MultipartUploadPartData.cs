namespace EvneTro.Models.Files;

/// <summary>
/// One part of a multipart upload: the pre-signed URL it goes to and, once uploaded, its ETag.
/// </summary>
public class MultipartUploadPartData
{
    public required string Url { get; init; }

    public int PartNumber { get; init; }

    public string? ETag { get; set; }
}
