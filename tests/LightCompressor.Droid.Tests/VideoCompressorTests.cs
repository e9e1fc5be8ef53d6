/*
 * Tests the VideoCompressor Android binding, with AndroidDevice folders pointed at a temporary
 * directory. Every test builds a Listener, starts one job on a single input through the Start
 * helper, and awaits Listener.Done. Done completes on success, failure or cancel, and Events
 * records each callback in order. Start always asks for app storage in "clips" and an output named
 * "out", and adds shared storage when a configuration is given.
 */
using Com.Fenritix.Lightcompressorlibrary;
using Com.Fenritix.Lightcompressorlibrary.Config;
using StandIn;
using Uri = Android.Net.Uri;

namespace LightCompressor.Droid.Tests;

public sealed class VideoCompressorTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own temporary folder, which
    /// Dispose deletes.
    /// </summary>
    readonly string _root = Directory.CreateTempSubdirectory("compressor-tests").FullName;

    public VideoCompressorTests()
    {
        // App files and shared storage both live under the temporary root, so the expected output
        // paths are relative to it.
        AndroidDevice.FilesDir = Path.Combine(_root, "files");
        AndroidDevice.SharedStorageDir = Path.Combine(_root, "shared");
    }

    public void Dispose() => Directory.Delete(_root, recursive: true);

    [Theory]
    [InlineData(false, "files/clips/out.mp4")]
    [InlineData(true, "shared/Movies/clips/out.mp4")]
    public async Task Start_CopiesInputToOutputFolderAndReportsSuccess(bool sharedStorage, string expected)
    {
        var input = WriteInput(200_000);
        var listener = new Listener();

        Start(input, listener, sharedStorage ? new SharedStorageConfiguration(SaveLocation.Movies, "clips") : null);
        var path = await listener.Done.Task;

        Assert.Equal(Path.Combine(_root, expected), path);
        // The output must be a byte-for-byte copy of the input.
        Assert.Equal(File.ReadAllBytes(input.Path!), File.ReadAllBytes(path));
        // Apart from progress, the only events are start and a success whose size, 200000, is the
        // input length.
        Assert.Equal(["start", "success 200000"], listener.Events.Where(e => !e.StartsWith("progress")));
        Assert.Equal("progress 100", listener.Events.Last(e => e.StartsWith("progress")));
    }

    [Fact]
    public async Task Cancel_StopsRunningJobAndRemovesPartialOutput()
    {
        // Cancels from inside the first progress callback, while the job is running.
        var listener = new Listener { CancelOnProgress = true };

        Start(WriteInput(200_000), listener);

        // SetCanceled in OnCancelled makes awaiting Done throw TaskCanceledException.
        await Assert.ThrowsAsync<TaskCanceledException>(() => listener.Done.Task);
        Assert.Equal("cancelled", listener.Events[^1]);
        Assert.False(File.Exists(Path.Combine(_root, "files/clips/out.mp4")));
    }

    [Fact]
    public async Task Start_MissingInput_ReportsFailure()
    {
        var missing = Path.Combine(_root, "missing.mp4");
        var listener = new Listener();

        // Publishes a path that was never written, so the job fails and the failure message
        // contains that path.
        Start(AndroidDevice.ContentResolver.Publish(missing), listener);

        var error = await Assert.ThrowsAsync<IOException>(() => listener.Done.Task);
        Assert.Contains(missing, error.Message);
        Assert.Equal(["start", "failure"], listener.Events);
    }

    Uri WriteInput(int length)
    {
        var path = Path.Combine(_root, "input.mp4");
        // The cast to byte wraps, so the content repeats 0 to 255; for example, index 256 becomes
        // 0.
        File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)i).ToArray());
        return Uri.Parse("file://" + path)!;
    }

    static void Start(Uri input, Listener listener, SharedStorageConfiguration? shared = null) =>
        VideoCompressor.Start(Android.App.Application.Context, [input], false, shared, new AppSpecificStorageConfiguration("clips"),
            new Configuration(VideoQuality.Medium, false, null, false, false, null, null, ["out"]), listener);

    sealed class Listener : Java.Lang.Object, ICompressionListener
    {
        public bool CancelOnProgress { get; init; }
        public List<string> Events { get; } = [];
        /// <summary>
        /// RunContinuationsAsynchronously keeps the awaiting test from continuing inside the
        /// compressor's callback when Done is completed.
        /// </summary>
        public TaskCompletionSource<string> Done { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public void OnStart(int index) => Events.Add("start");

        public void OnProgress(int index, float percent)
        {
            Events.Add($"progress {percent:0}");
            if (CancelOnProgress)
            {
                // Cancel is static and takes no job argument; the test expects it to stop the
                // running job, which then reports OnCancelled.
                VideoCompressor.Cancel();
            }
        }

        public void OnSuccess(int index, long size, string? path)
        {
            Events.Add($"success {size}");
            Done.SetResult(path!);
        }

        public void OnFailure(int index, string? failureMessage)
        {
            Events.Add("failure");
            Done.SetException(new IOException(failureMessage));
        }

        public void OnCancelled(int index)
        {
            Events.Add("cancelled");
            Done.SetCanceled();
        }
    }
}
