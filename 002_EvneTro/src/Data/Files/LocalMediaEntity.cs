using System.ComponentModel.DataAnnotations;
using EvneTro.Models.Files;
using EvneTro.ViewModels;
using MongoDB.Bson;

namespace EvneTro.Data.Files;

/// <summary>
/// Upload state for one local media file; Parts, PartIndex and TotalParts record how far a
/// multipart upload has got.
/// </summary>
public class LocalMediaEntity
{
    [Key]
    public ObjectId Id { get; set; }

    public string? AssetIdentifier { get; set; }
    public required string Uri { get; set; }
    public string? UploadId { get; set; }
    public bool IsUploaded { get; set; }
    public bool HasFatalError { get; set; }

    public MediaType Type { get; set; }

    /// <summary>
    /// Array of part-specific data.
    /// </summary>
    public MultipartUploadPartData[]? Parts { get; set; }

    public int PartSize { get; set; }

    /// <summary>
    /// Index of the next part for upload.
    /// </summary>
    public int PartIndex { get; set; }

    /// <summary>
    /// Total number of parts to upload.
    /// </summary>
    public int TotalParts { get; set; }
}
