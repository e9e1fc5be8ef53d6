/*
 * Holds the files to upload plus an optional object sent alongside them as a JSON part.
 */
namespace IxtaTra.Client;

public class FileUploadRequest
{
    public object? Request { get; }

    public FileUploadInfo[] Files { get; }

    public FileUploadRequest(FileUploadInfo[] files) : this(files, null)
    {
    }

    protected FileUploadRequest(FileUploadInfo[] files, object? request)
    {
        Files = files;
        Request = request;
    }
}
