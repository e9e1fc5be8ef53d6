/*
 * Exposes the base request object typed as T by casting it back.
 */
namespace IxtaTra.Client;

public class FileUploadRequest<T> : FileUploadRequest
{
    public FileUploadRequest(FileUploadInfo[] files, T request) : base(files, request)
    {
    }

    public new T Request => (T)base.Request!;
}
