// Compresses a local video through LightCompressor.Droid on the Android stand-in and prints the output path and size.
// Usage: dotnet run --project examples/CompressorExample -- [input.mp4]   (without an input it writes a sample file)
using Com.Fenritix.Lightcompressorlibrary;
using Com.Fenritix.Lightcompressorlibrary.Config;
using StandIn;

var input = args.FirstOrDefault();
if (input is null)
{
    input = Path.Combine(Path.GetTempPath(), "compressor-example-input.mp4");
    File.WriteAllBytes(input, new byte[300_000]);
}

AndroidDevice.FilesDir = Path.Combine(Path.GetTempPath(), "compressor-example");
var done = new TaskCompletionSource<string>();
var config = new Configuration(VideoQuality.Medium, false, null, false, false, null, null, ["compressed"]);
VideoCompressor.Start(Android.App.Application.Context, [AndroidDevice.ContentResolver.Publish(input)], false, null,
    new AppSpecificStorageConfiguration("videos"), config, new Listener(done));

var output = await done.Task;
Console.WriteLine($"Compressed {input} to {output} ({new FileInfo(output).Length} bytes)");

sealed class Listener(TaskCompletionSource<string> done) : Java.Lang.Object, ICompressionListener
{
    public void OnStart(int index) => Console.WriteLine($"Video {index}: started");
    public void OnProgress(int index, float percent) => Console.WriteLine($"Video {index}: {percent:0}%");
    public void OnSuccess(int index, long size, string? path) => done.TrySetResult(path!);
    public void OnFailure(int index, string? failureMessage) => done.TrySetException(new IOException(failureMessage));
    public void OnCancelled(int index) => done.TrySetCanceled();
}
