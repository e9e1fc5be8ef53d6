using CommunityToolkit.Mvvm.ComponentModel;
using EvneTro.Models.Files;
using MongoDB.Bson;

namespace EvneTro.ViewModels;

public sealed partial class MediaViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Owned by this instance and released only in Dispose. After Dispose, reading
    /// EncodingCancellationToken or calling CancelEncoding throws ObjectDisposedException.
    /// </summary>
    private readonly CancellationTokenSource _encodingCancellationTokenSource = new();

    /// <summary>
    /// The ObjectID used as a temporary identifier for this media.
    /// </summary>
    public required ObjectId Id { get; set; }

    /// <summary>
    /// Whether we have performed a local save of this encoded media asset.
    /// </summary>
    public bool IsStored { get; set; }

    /// <summary>
    /// Whether we are uploading media remotely, or not.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsUploading), nameof(IsUploadIndeterminate))]
    private bool _isUploadingRemotely;

    /// <summary>
    /// Whether the upload progress cannot be determined, i.e. while uploading remotely or before the first part.
    /// </summary>
    public bool IsUploadIndeterminate => IsUploadingRemotely || PartIndex == 0;

    /// <summary>
    /// The upload progress in percent.
    /// </summary>
    public int UploadPercentage => PartIndex != TotalParts ? (int)(PartIndex / (double)TotalParts * 100) : 100;

    /// <summary>
    /// Returns <see langword="true"/> if uploading remotely, or if the <see cref="UploadId" /> is set, no fatal error occurred and the upload has not been completed.
    /// </summary>
    public bool IsUploading => IsUploadingRemotely || (!HasFatalError && PartIndex != TotalParts && UploadId != null);

    /// <summary>
    /// The underlying <see cref="CancellationToken"/> for cancelling
    /// the encoding task.
    /// </summary>
    public CancellationToken EncodingCancellationToken => _encodingCancellationTokenSource.Token;

    /// <summary>
    /// The size of the parts when uploading a file. Alter with caution.
    /// </summary>
    public int PartSize { get; set; } = 5 * 1024 * 1024;

    /// <summary>
    /// Cancels the underlying <see cref="CancellationTokenSource"/>
    /// inside <see cref="EncodingCancellationToken"/>.
    /// </summary>
    public void CancelEncoding() => _encodingCancellationTokenSource.Cancel();

    /// <summary>
    /// Call only once encoding can no longer be cancelled, because the token source is gone
    /// afterwards.
    /// </summary>
    public void Dispose() => _encodingCancellationTokenSource.Dispose();

    /// <summary>
    /// IsUploading, UploadPercentage and IsUploadIndeterminate are computed, so every field they
    /// read lists them in NotifyPropertyChangedFor. A new input must do the same, or bound views go
    /// stale. For example, PartIndex 3 of TotalParts 8 gives 37 percent, because 37.5 is truncated.
    /// Equal values give 100, including 0 of 0, so the percentage never divides by zero.
    /// HasFatalError set to true keeps IsUploading false, unless IsUploadingRemotely is set.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsUploading))]
    private bool _hasFatalError;

    /// <summary>
    /// The identifier associated with the asset this media entry represents.
    /// </summary>
    [ObservableProperty] private string? _assetIdentifier;

    /// <summary>
    /// The URI pointing to the media on storage.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsEncoding))]
    private string? _uri;

    /// <summary>
    /// The type describing the media type.
    /// </summary>
    [ObservableProperty] private MediaType? _type;

    /// <summary>
    /// Whether the media has been selected, or not.
    /// </summary>
    [ObservableProperty] private bool _isSelected;

    /// <summary>
    /// Whether this media is currently encoding, or not.
    /// </summary>
    [ObservableProperty] private bool _isEncoding;

    /// <summary>
    /// The current upload part index.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(UploadPercentage), nameof(IsUploading), nameof(IsUploadIndeterminate))]
    private int _partIndex;

    /// <summary>
    /// The total number of parts for this upload.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(UploadPercentage), nameof(IsUploading), nameof(IsUploadIndeterminate))]
    private int _totalParts;

    /// <summary>
    /// The upload parts.
    /// </summary>
    [ObservableProperty] private MultipartUploadPartData[]? _parts;

    /// <summary>
    /// ObjectID returned as part of the response for the
    /// start multipart upload endpoint.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsUploading))]
    private string? _uploadId;

    /// <summary>
    /// Whether this media has been uploaded, or not.
    /// </summary>
    [ObservableProperty] private bool _isUploaded;
}
