// Stands in for the Java side of the video compressor com.fenritix.lightcompressorlibrary that
// LightCompressor.Droid binds: its enums, storage configurations and configuration, and VideoCompressor's start
// and cancel. start copies each input as it is to its output file (no transcoding) and reports to the listener.
using Android.Content;
using Uri = Android.Net.Uri;

namespace StandIn;

static class LightCompressor
{
    const string Package = "com/fenritix/lightcompressorlibrary/";
    const string Listener = "Lcom/fenritix/lightcompressorlibrary/CompressionListener;";
    const string Config = "Lcom/fenritix/lightcompressorlibrary/config/Configuration;";
    const string Shared = "Lcom/fenritix/lightcompressorlibrary/config/SharedStorageConfiguration;";
    const string AppSpecific = "Lcom/fenritix/lightcompressorlibrary/config/AppSpecificStorageConfiguration;";
    const int ChunkSize = 64 * 1024;

    sealed class JavaEnum(string name) { public string Name { get; } = name; }
    sealed record AppSpecificStorage(string? SubFolderName);
    sealed record SharedStorage(JavaEnum? SaveAt, string? SubFolderName);
    sealed record Configuration(JavaEnum? Quality, bool IsMinBitrateCheckEnabled, object? VideoBitrateInMbps, bool DisableAudio,
        bool KeepOriginalResolution, object? VideoWidth, object? VideoHeight, IList<object?>? VideoNames);

    static readonly object _instance = new();
    static int _generation;

    internal static void Register()
    {
        RegisterEnum("VideoQuality", "VERY_HIGH", "HIGH", "MEDIUM", "LOW", "VERY_LOW");
        RegisterEnum("config/SaveLocation", "pictures", "downloads", "movies");

        var appSpecific = Package + "config/AppSpecificStorageConfiguration";
        JavaClasses.Register(appSpecific, "<init>.()V", (_, _) => new AppSpecificStorage(null));
        JavaClasses.Register(appSpecific, "<init>.(Ljava/lang/String;)V", (_, a) => new AppSpecificStorage((string?)a[0]));
        JavaClasses.Register(appSpecific, "getSubFolderName.()Ljava/lang/String;", (self, _) => ((AppSpecificStorage)self!).SubFolderName);

        var shared = Package + "config/SharedStorageConfiguration";
        JavaClasses.Register(shared, "<init>.(Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;Ljava/lang/String;)V",
            (_, a) => new SharedStorage((JavaEnum?)a[0], (string?)a[1]));
        JavaClasses.Register(shared, "getSaveAt.()Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;", (self, _) => ((SharedStorage)self!).SaveAt);
        JavaClasses.Register(shared, "getSubFolderName.()Ljava/lang/String;", (self, _) => ((SharedStorage)self!).SubFolderName);

        JavaClasses.Register(Package + "config/Configuration",
            "<init>.(Lcom/fenritix/lightcompressorlibrary/VideoQuality;ZLjava/lang/Integer;ZZLjava/lang/Double;Ljava/lang/Double;Ljava/util/List;)V",
            (_, a) => new Configuration((JavaEnum?)a[0], (bool)a[1]!, a[2], (bool)a[3]!, (bool)a[4]!, a[5], a[6], (IList<object?>?)a[7]));

        var compressor = Package + "VideoCompressor";
        JavaClasses.Register(compressor, "INSTANCE.Lcom/fenritix/lightcompressorlibrary/VideoCompressor;", (_, _) => _instance);
        JavaClasses.Register(compressor, "cancel.()V", (_, _) => Interlocked.Increment(ref _generation));
        JavaClasses.Register(compressor, $"start.(Landroid/content/Context;Ljava/util/List;Z{Shared}{AppSpecific}{Config}{Listener})V",
            (_, a) => Start(a[0], a[1], (SharedStorage?)a[3], (AppSpecificStorage?)a[4], a[5], a[6]));
        JavaClasses.Register(compressor, $"start.(Landroid/content/Context;Ljava/util/List;Z{Shared}{Config}{Listener})V",
            (_, a) => Start(a[0], a[1], (SharedStorage?)a[3], null, a[4], a[5]));
        JavaClasses.Register(compressor, $"start.(Landroid/content/Context;Ljava/util/List;Z{Config}{Listener})V",
            (_, a) => Start(a[0], a[1], null, null, a[3], a[4]));
        JavaClasses.Register(compressor, $"start.(Landroid/content/Context;Ljava/util/List;{Config}{Listener})V",
            (_, a) => Start(a[0], a[1], null, null, a[2], a[3]));
    }

    static void RegisterEnum(string className, params string[] names)
    {
        var constants = names.Select(name => new JavaEnum(name)).ToArray();
        var type = $"L{Package}{className};";
        foreach (var constant in constants)
        {
            JavaClasses.Register(Package + className, $"{constant.Name}.{type}", (_, _) => constant);
        }
        JavaClasses.Register(Package + className, $"values.()[{type}", (_, _) => constants.Clone());
        // Java's valueOf throws IllegalArgumentException for an unknown name and
        // NullPointerException for a null one, but this stub throws a .NET ArgumentException in
        // both cases.
        JavaClasses.Register(Package + className, $"valueOf.(Ljava/lang/String;)L{Package}{className};", (_, a) =>
            constants.FirstOrDefault(c => c.Name == (string?)a[0]) ?? throw new ArgumentException($"No enum constant {className.Replace('/', '.')}.{a[0]}"));
    }

    static object? Start(object? context, object? uris, SharedStorage? shared, AppSpecificStorage? appSpecific, object? configuration, object? listener)
    {
        var resolver = ((Context)context!).ContentResolver!;
        var inputs = ((IList<object?>)uris!).Cast<Uri>().ToList();
        var names = ((Configuration)configuration!).VideoNames;
        var folder = shared is null
            ? Path.Combine(((Context)context).FilesDir!.AbsolutePath, appSpecific?.SubFolderName ?? "")
            : Path.Combine(AndroidDevice.SharedStorageDir, SharedFolder(shared.SaveAt), shared.SubFolderName ?? "");
        var generation = Volatile.Read(ref _generation);
        _ = Task.Run(() =>
        {
            for (var index = 0; index < inputs.Count; index++)
            {
                if (!Compress(index, resolver, inputs[index], folder, names, listener!, generation))
                {
                    return;
                }
            }
        });
        return null;
    }

    static string SharedFolder(JavaEnum? saveAt) => saveAt?.Name switch
    {
        "pictures" => "Pictures",
        "downloads" => "Download",
        _ => "Movies",
    };

    /// <summary>Copies one input to its output file; false when the job was cancelled.</summary>
    static bool Compress(int index, ContentResolver resolver, Uri input, string folder, IList<object?>? names, object listener, int generation)
    {
        JavaClasses.CallPeer(listener, "onStart", "(I)V", index);
        string? output = null;
        try
        {
            using var source = resolver.OpenFileDescriptor(input, "r")!.FileDescriptor.Open();
            output = Path.Combine(Directory.CreateDirectory(folder).FullName, $"{names![index]}.mp4");
            using (var target = File.Create(output))
            {
                var buffer = new byte[ChunkSize];
                int read;
                while (Volatile.Read(ref _generation) == generation && (read = source.Read(buffer)) > 0)
                {
                    target.Write(buffer, 0, read);
                    JavaClasses.CallPeer(listener, "onProgress", "(IF)V", index, (float)(100.0 * target.Length / Math.Max(source.Length, 1)));
                }
            }
        }
        catch (Exception e)
        {
            if (output is not null)
            {
                File.Delete(output);
            }
            JavaClasses.CallPeer(listener, "onFailure", "(ILjava/lang/String;)V", index, e.Message);
            return true;
        }
        if (Volatile.Read(ref _generation) != generation)
        {
            File.Delete(output);
            JavaClasses.CallPeer(listener, "onCancelled", "(I)V", index);
            return false;
        }
        JavaClasses.CallPeer(listener, "onSuccess", "(IJLjava/lang/String;)V", index, new FileInfo(output).Length, output);
        return true;
    }
}
