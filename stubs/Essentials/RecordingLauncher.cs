// Stands in for the phone's app launcher (browser, store, file viewers): records what it is asked to open.
using System.Collections.Concurrent;
using Microsoft.Maui.ApplicationModel;

namespace StandIn.Essentials;

public sealed class RecordingLauncher : ILauncher
{
    public ConcurrentQueue<Uri> Opened { get; } = new();

    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    public Task<bool> OpenAsync(Uri uri)
    {
        Opened.Enqueue(uri);
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request) => OpenAsync(new Uri(request.File.FullPath));

    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}
