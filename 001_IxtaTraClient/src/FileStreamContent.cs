/*
 * Sends a file stream as HTTP body content while keeping that stream reachable afterwards.
 */
using System.IO;
using System.Net.Http;

namespace IxtaTra.Client;

public class FileStreamContent : StreamContent
{
    public FileStreamContent(FileStream stream) : base(stream)
    {
        FileStream = stream;
    }

    public FileStream FileStream { get; }
}
