/*
 * Compresses media assets given as content URIs and returns the path of the result. Video is
 * handed to an external compressor library; a static one-slot semaphore lets only one video
 * compression run at a time across all instances, and the awaited result comes from a
 * TaskCompletionSource given to the compressor's listener. Images are decoded from a read-only
 * file descriptor and rotated according to their EXIF orientation. They are then written as JPEG
 * at quality 90 to a new randomly named file in local application data.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using EvneTro.Constants;
using EvneTro.I18n;
using Com.Fenritix.Lightcompressorlibrary;
using Com.Fenritix.Lightcompressorlibrary.Config;
using AndroidX.ExifInterface.Media;
using Uri = Android.Net.Uri;

namespace EvneTro.Services;

public sealed class EncodingService : IEncodingService
{
    /// <summary>
    /// Static with one slot, so a second EncodeVideoAsync call waits here until the first one's
    /// finally block releases it; this is what keeps the compressor's global cancel aimed at the
    /// caller's own job.
    /// </summary>
    private static readonly SemaphoreSlim _videoEncodingSemaphore = new(1, 1);

    /// <summary>
    /// JPEG quality on Bitmap.Compress's 0–100 scale.
    /// </summary>
    private const int _compressionQuality = 90;

    public async Task<string> EncodeVideoAsync(string assetUri, CancellationToken cancellationToken)
    {
        // The wait sits before the try, so a cancelled wait throws without releasing a slot it
        // never took.
        await _videoEncodingSemaphore.WaitAsync(cancellationToken);
        var tcs = new TaskCompletionSource<string>();

        try
        {
            var contentUri = Uri.Parse(assetUri);
            if (contentUri is null)
            {
                throw new EncodingException("Invalid video asset URI");
            }

            // Holds one random name for the single URI below, in the same order as the uris list.
            List<string> paths = [Guid.NewGuid().ToString()];
            List<Uri> uris = [contentUri];
            var quality = VideoQuality.Medium;
            var isMinBitrateCheckEnabled = false;
            Java.Lang.Integer? videoBitrateInMbps = null;
            var disableAudio = false; // Whether or not to mute any audio in the video
            var keepOriginalResolution = false; // Sets the compression output to keep the original resolution
            Java.Lang.Double? videoWidth = null;
            Java.Lang.Double? videoHeight = null;
            // Medium quality with no bitrate override, audio kept, original resolution not kept
            // and no fixed width or height.
            var config = new Configuration(quality, isMinBitrateCheckEnabled, videoBitrateInMbps, disableAudio,
                keepOriginalResolution, videoWidth, videoHeight, paths);

            // The listener is handed the completion source, so completion or failure arrives
            // through tcs rather than through this call's return.
            VideoCompressor.Start(Android.App.Application.Context, uris, false, null,
                new AppSpecificStorageConfiguration(), config, new TaskCompletionSourceCompressionListener(tcs));
            // The cancel call is not tied to this URI, so it stops whatever the compressor is
            // running at that moment; the registration ends with this call, so a token cancelled
            // later cannot stop another video.
            using var registration = cancellationToken.Register(() => VideoCompressor.Cancel());
            // Any exception set on the task is rethrown here and still passes through the finally
            // that frees the semaphore.
            return await tcs.Task;
        }
        finally
        {
            _ = _videoEncodingSemaphore.Release();
        }
    }

    public async Task<string> EncodeImageAsync(string assetUri, CancellationToken cancellationToken)
    {
        var contentUri = Uri.Parse(assetUri);
        if (contentUri is null)
        {
            throw new EncodingException("Invalid video asset URI");
        }

        // There must be a current activity; with none, no image work happens.
        var contentResolver = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity?.ContentResolver;
        if (contentResolver is null)
        {
            throw new EncodingException("Failed to get content resolver");
        }

        // A fresh GUID per call means earlier outputs are never overwritten.
        var uniqueFileName = Guid.NewGuid().ToString() + ".jpg";
        var outputPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), uniqueFileName);

        await CompressImageAsync(contentResolver, contentUri, outputPath);
        return outputPath;
    }

    private static async Task CompressImageAsync(
        ContentResolver contentResolver,
        Uri contentUri,
        string outputPath)
    {
        using var parcelFileDescriptor = contentResolver.OpenFileDescriptor(contentUri, "r");
        using var fileDescriptor = parcelFileDescriptor?.FileDescriptor;
        if (fileDescriptor is null)
        {
            throw new EncodingException($"Failed to open file descriptor for asset {contentUri}");
        }

        // The decoder returns null when the data cannot be decoded as an image.
        using var bitmap = await BitmapFactory.DecodeFileDescriptorAsync(fileDescriptor);
        if (bitmap is null)
        {
            throw new EncodingException($"Failed to decode asset {contentUri}");
        }

        var matrix = GetImageMatrix(fileDescriptor);
        // With a 90° or 270° matrix the width and height swap, so a 4000x3000 image becomes
        // 3000x4000; with the identity matrix the copy keeps its size.
        using var orientedBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);

        // FileMode.Create truncates the file if it already exists.
        await using var outputStream = new FileStream(outputPath, FileMode.Create);
        await orientedBitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, _compressionQuality, outputStream);
    }

    private static Matrix GetImageMatrix(Java.IO.FileDescriptor fileDescriptor)
    {
        var exifInterface = new ExifInterface(fileDescriptor);
        // When the tag is absent, Normal is used, which yields the identity matrix.
        var orientation = exifInterface.GetAttributeInt(ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);
        return GetMatrixByOrientation(orientation);
    }

    private static Matrix GetMatrixByOrientation(int orientation)
    {
        var matrix = new Matrix();

        // Only the three rotation values change the matrix; any other value, including the flip
        // variants, leaves it as identity.
        switch (orientation)
        {
            case (int)Android.Media.Orientation.Rotate90:
                matrix.SetRotate(90);
                break;
            case (int)Android.Media.Orientation.Rotate180:
                matrix.SetRotate(180);
                break;
            case (int)Android.Media.Orientation.Rotate270:
                matrix.SetRotate(270);
                break;
        }

        return matrix;
    }
}
