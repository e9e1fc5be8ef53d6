// Stands in for CommunityToolkit.Maui's MediaSource: where a media element reads its media from, a URI or a file.
namespace CommunityToolkit.Maui.Views;

public abstract class MediaSource
{
    public static MediaSource FromUri(string uri) =>
        Uri.TryCreate(uri, UriKind.Absolute, out var absolute) && !absolute.IsFile
            ? new UriMediaSource { Uri = absolute }
            : new FileMediaSource { Path = absolute?.LocalPath ?? uri };

    public static implicit operator MediaSource?(string? source) => source is null ? null : FromUri(source);

    /// <summary>
    /// ReadAsync exists only in this stub; the library's sources are read by the platform player.
    /// </summary>
    internal abstract Task<byte[]> ReadAsync(CancellationToken token);
}

public sealed class UriMediaSource : MediaSource
{
    private static readonly HttpClient s_http = new();

    public required Uri Uri { get; init; }

    internal override Task<byte[]> ReadAsync(CancellationToken token) => s_http.GetByteArrayAsync(Uri, token);
}

public sealed class FileMediaSource : MediaSource
{
    public required string Path { get; init; }

    internal override Task<byte[]> ReadAsync(CancellationToken token) => File.ReadAllBytesAsync(Path, token);
}
