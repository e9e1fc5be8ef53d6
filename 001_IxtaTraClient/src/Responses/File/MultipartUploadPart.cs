namespace IxtaTra.Client.Responses.File;

/// <summary>
/// A class record: equality compares PartNumber and Url, not the reference.
/// </summary>
public record MultipartUploadPart(int PartNumber, string Url);
