/*
 * Drives file uploads, either as a single POST or as a multipart flow. In the multipart flow,
 * CreateMultipartUploadAsync opens the upload and CompleteMultipartUploadAsync closes it. The
 * parts themselves are not sent by this class.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Requests.FIle;
using IxtaTra.Client.Responses.File;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public sealed class FileClient : IFileClient
{
    private IApiConnector _apiConnector;

    public FileClient(IApiConnector client)
    {
        _apiConnector = client;
    }

    public Task<FileUploadResponse> UploadFileAsync(
        FileUploadRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.PostAsync<FileUploadRequest, FileUploadResponse>(
        CareApiFileEndpoints.Upload, request, cancellationToken
    );

    /// <summary>
    /// This is a GET: the file name and part count go into the query string. For example,
    /// report.pdf with 3 parts gives ?fileName=report.pdf&amp;parts=3.
    /// </summary>
    public Task<CreateMultipartUploadResponse> CreateMultipartUploadAsync(
        CreateMultipartUploadRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector
        .GetAsync<CreateMultipartUploadResponse>(
            CareApiFileEndpoints.CreateMultipartUpload(request.FileName, request.Parts),
            cancellationToken
        );

    /// <summary>
    /// Sends the completion request as a POST body to a fixed route.
    /// </summary>
    public Task<CompleteMultipartUploadResponse> CompleteMultipartUploadAsync(
        CompleteMultipartUploadRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector
        .PostAsync<CompleteMultipartUploadRequest, CompleteMultipartUploadResponse>(
            CareApiFileEndpoints.CompleteMultipartUpload, request, cancellationToken
        );
}
