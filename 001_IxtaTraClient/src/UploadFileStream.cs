/*
 * Opens an existing file for reading, throwing if it is absent, and keeps its path.
 */
using System.IO;

namespace IxtaTra.Client;

public class UploadFileStream : FileStream
{
    public UploadFileStream(string filePath) : base(filePath, FileMode.Open, FileAccess.Read)
    {
        FilePath = filePath;
    }

    public string FilePath { get; }
}
