/*
 * Uploads one locally stored media file through a server-issued multipart upload, doing at most
 * one network step per invocation and saving progress to the local media record after each. A call
 * first handles cancellation, then checks the record, its path and its error flag, and permanently
 * abandons a bad file. After that, the stored state picks the step. No UploadId means create the
 * upload and store its part URLs; a PartIndex inside the parts array means PUT that part's bytes;
 * a PartIndex past the end means complete the upload and mark the file uploaded. The first two
 * steps return Yield, and the next call resumes from the saved UploadId and PartIndex.
 */
using System.Net.Http.Headers;
using AutoMapper;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Requests.FIle;
using EvneTro.Constants;
using EvneTro.Core.Utilities;
using EvneTro.Data;
using EvneTro.Data.Files;
using EvneTro.Models.Files;
using EvneTro.ViewModels;
using MongoDB.Bson;

namespace EvneTro.Services;

public class MediaFileProcedures : IDeferredProcedure<UploadFileInvocation>
{
    /// <summary>
    /// One static client shared by every instance, used for the raw PUTs to per-part URLs rather
    /// than going through the file client.
    /// </summary>
    private static readonly HttpClient _httpClient = new(new SocketsHttpHandler());

    private readonly IMediaManagerService _mediaManagerService;
    private readonly IFileClient _fileClient;
    private readonly IMapper _mapper;
    private readonly IUnitOfWorkFactory<CareDbContext> _unitOfWorkFactory;

    public MediaFileProcedures(
        IMediaManagerService mediaManagerService,
        IFileClient fileClient,
        IMapper mapper,
        IUnitOfWorkFactory<CareDbContext> unitOfWorkFactory
    )
    {
        _mediaManagerService = mediaManagerService;
        _fileClient = fileClient;
        _mapper = mapper;
        _unitOfWorkFactory = unitOfWorkFactory;
    }

    public async Task<IDeferredInvocationResult> InvokeAsync(DeferredInvocation<UploadFileInvocation> invocation, CancellationToken cancellationToken = default)
    {
        var fileId = invocation.Invocation.FileId;
        // A cancelled upload deletes the local media and counts as success, whatever stage the
        // upload had reached.
        if (invocation.Invocation.Cancel)
        {
            await _mediaManagerService.DeleteLocalMediaAsync(fileId);
            return invocation.Success();
        }

        var file = await _mediaManagerService.GetLocalMediaAsync(fileId).ConfigureAwait(false);
        // A failed read also gives null, so the call is retried a few times before it is abandoned.
        if (file is null)
        {
            return invocation.Failure()
                .WithException(new FileNotFoundException("Could not find the file record."))
                .RetryBackoff(TimeSpan.FromSeconds(DeferredProceduresGlobalConfig.RetryBackoffSeconds), 2.0)
                .WithMaxRetries(3);
        }

        // A missing path or a missing file is not retried: the record is flagged HasFatalError and
        // saved before the job is abandoned.
        if (file.Uri is null)
        {
            file.HasFatalError = true;
            await UpdateEntity(file);
            return invocation.Failure()
                .WithException(new FileNotFoundException("Could not find the file uri."))
                .Abandon();
        }

        if (!File.Exists(file.Uri))
        {
            file.HasFatalError = true;
            await UpdateEntity(file);
            return invocation.Failure()
                .WithException(new FileNotFoundException("Could not find the file in the file system at path: " + file.Uri))
                .Abandon();
        }

        // A record already flagged by an earlier run is abandoned without any upload attempt.
        if (file.HasFatalError)
        {
            file.HasFatalError = true;
            await UpdateEntity(file);
            return invocation.Failure()
                .WithException(new InvalidOperationException("The file has a fatal error."))
                .Abandon();
        }

        var uri = new Uri(file.Uri);
        var segments = uri.Segments;
        // The last URI segment is the file name sent to the server; for example, a path ending in
        // /media/clip.mp4 yields clip.mp4.
        var fileName = segments[^1];

        if (file.UploadId == null)
        {
            // If no uploadId is set, we need to create a multipart upload first
            return await CreateMultipartUploadAsync(invocation, file, fileName, cancellationToken);
        }

        // The list pattern needs at least one part; a null or empty Parts array after an upload
        // was created falls through to the fatal branch at the end.
        if (file.Parts is [_, ..])
        {
            // PartIndex is the next part to send. With 3 parts, indexes 0 to 2 select a part to
            // upload, and 3 means all parts are done.
            MultipartUploadPartData? missingPart = file.PartIndex < file.Parts.Length ? file.Parts[file.PartIndex] : null;
            if (missingPart is not null)
            {
                return await UploadPartAsync(invocation, file, missingPart, cancellationToken);
            }

            // The request lists each part number with the ETag saved from that part's PUT
            // response.
            var completeMultipartUploadRequest = new CompleteMultipartUploadRequest(
                file.AssetIdentifier,
                file.Id,
                file.UploadId,
                [
                    .. file.Parts.Select(p => new MultipartUploadPartCompletion(p.PartNumber, p.ETag)),
                ]
            );
            await _fileClient.CompleteMultipartUploadAsync(completeMultipartUploadRequest).ConfigureAwait(false);
            // IsUploaded is set only after the complete call returns; if that call throws, the
            // flag stays false and PartIndex still points past the last part.
            file.IsUploaded = true;
            await UpdateEntity(file);

            return invocation.Success();
        }

        file.HasFatalError = true;
        await UpdateEntity(file);
        return invocation.Failure()
            .WithException(new InvalidOperationException("File parts disappeared or have zero length."))
            .Abandon();
    }

    /// <summary>
    /// Sends the bytes for the part at PartIndex to that part's URL, then stores the returned ETag
    /// and advances PartIndex.
    /// </summary>
    private async Task<IDeferredInvocationResult> UploadPartAsync(DeferredInvocation<UploadFileInvocation> invocation, MediaViewModel file, MultipartUploadPartData missingPart, CancellationToken cancellationToken)
    {
        // Parts are equal-sized slices by index: PartIndex 2 with a PartSize of 5,000,000 starts
        // at byte 10,000,000.
        var offset = file.PartIndex * file.PartSize;

        await using var fileStream = new SeekableFileReadStream(file.Uri!);
        await using var limitedStream = new ChunkStream(fileStream, offset, file.PartSize);
        using var content = new StreamContent(limitedStream);

        var response = await _httpClient.PutAsync(missingPart.Url, content, cancellationToken);
        // Status codes from 400 through 501 abandon the upload permanently; any other non-success
        // code, such as 503, makes EnsureSuccessStatusCode throw instead.
        if (response is { StatusCode: >= System.Net.HttpStatusCode.BadRequest, StatusCode: <= System.Net.HttpStatusCode.NotImplemented })
        {
            return invocation.Failure()
                .WithException(new HttpRequestException($"Failed to upload part {file.PartIndex} with status code {response.StatusCode}."))
                .Abandon();
        }
        response.EnsureSuccessStatusCode();

        // The ETag header value arrives quoted, so "abc123" is stored as abc123; a response
        // without an ETag stores an empty string.
        missingPart.ETag = (response.Headers.ETag?.Tag ?? string.Empty).Replace("\"", string.Empty);
        // PartIndex advances only after a successful PUT and is saved right away, so a failure
        // before this point resends the same part next time.
        file.PartIndex++;
        await UpdateEntity(file);

        return invocation.Yield();
    }

    private async Task<IDeferredInvocationResult> CreateMultipartUploadAsync(DeferredInvocation<UploadFileInvocation> invocation,
        MediaViewModel file,
        string fileName,
        CancellationToken cancellationToken)
    {
        // Asks the server for an upload sized by TotalParts; the response supplies the upload id,
        // one URL per part and the asset name.
        var uploadResponse = await _fileClient.CreateMultipartUploadAsync(
            new CreateMultipartUploadRequest(fileName, file.TotalParts),
            cancellationToken).ConfigureAwait(false);

        file.UploadId = uploadResponse.UploadId;
        file.Parts = [.. uploadResponse.Parts.Select(p => new MultipartUploadPartData
        {
            Url = p.Url,
            PartNumber = p.PartNumber,
        })];
        // TotalParts is overwritten with the number of parts the server actually returned.
        file.TotalParts = file.Parts.Length;
        // Kept for the completion request, which identifies the asset by this name together with
        // the file id and upload id.
        file.AssetIdentifier = uploadResponse.FileName;
        await UpdateEntity(file);
        return invocation.Yield();
    }

    /// <summary>
    /// Each save opens its own unit of work and writes the whole mapped record, so every field
    /// changed on the view model so far is persisted together.
    /// </summary>
    private async Task UpdateEntity(MediaViewModel file)
    {
        using var unitOfWork = _unitOfWorkFactory.Create();
        var entity = _mapper.Map<LocalMediaEntity>(file);
        unitOfWork.Update(entity);
        await unitOfWork.SaveChangesAsync().ConfigureAwait(false);
    }
}
