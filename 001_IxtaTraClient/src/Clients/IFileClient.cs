/*
 * Contract for uploading files, either in a single request or as a multipart upload.
 */
using System.Threading;
using System.Threading.Tasks;

using IxtaTra.Client.Requests.FIle;
using IxtaTra.Client.Responses.File;

namespace IxtaTra.Client.Clients;

public interface IFileClient
{
    Task<FileUploadResponse> UploadFileAsync(FileUploadRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Creating a multipart upload and completing it are separate calls, each with its own request
    /// and response types.
    /// </summary>
    Task<CreateMultipartUploadResponse> CreateMultipartUploadAsync(CreateMultipartUploadRequest request, CancellationToken cancellationToken = default);
    Task<CompleteMultipartUploadResponse> CompleteMultipartUploadAsync(CompleteMultipartUploadRequest request, CancellationToken cancellationToken = default);
}
