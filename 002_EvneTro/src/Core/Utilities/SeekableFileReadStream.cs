namespace EvneTro.Core.Utilities;

/// <summary>
/// Read-only; FileShare.Read lets others read the file but not write it while this stream is open.
/// </summary>
public sealed class SeekableFileReadStream(string path)
    : FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
