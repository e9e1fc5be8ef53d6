// Stands in for Mono.Android's Android.Graphics and Android.Media types and AndroidX.ExifInterface: bitmaps are
// decoded, rotated and encoded with SkiaSharp; the EXIF orientation is read by SkiaSharp's codec.
using Android.Runtime;
using Java.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public readonly struct Color(byte r, byte g, byte b, byte a)
    {
        public byte R { get; } = r;
        public byte G { get; } = g;
        public byte B { get; } = b;
        public byte A { get; } = a;
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Native { get; private set; } = SKMatrix.Identity;

        public void SetRotate(float degrees) => Native = SKMatrix.CreateRotationDegrees(degrees);
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        readonly SKBitmap _native;

        internal Bitmap(SKBitmap native) => _native = native;

        public int Width => _native.Width;
        public int Height => _native.Height;

        /// <summary>
        /// Always draws a new bitmap, whereas Android may return the source itself for an immutable
        /// bitmap copied whole with no transform.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix? m, bool filter)
        {
            var matrix = m?.Native ?? SKMatrix.Identity;
            var bounds = matrix.MapRect(SKRect.Create(width, height));
            var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height), source._native.ColorType, source._native.AlphaType);
            using var canvas = new SKCanvas(result);
            canvas.SetMatrix(SKMatrix.CreateTranslation(-bounds.Left, -bounds.Top).PreConcat(matrix));
            using var image = SKImage.FromBitmap(source._native);
            var sampling = filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default;
            canvas.DrawImage(image, SKRect.Create(x, y, width, height), SKRect.Create(width, height), sampling);
            return new Bitmap(result);
        }

        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) =>
            Task.Run(() => _native.Encode(stream, format.Native, quality));

        protected override void Dispose(bool disposing)
        {
            _native.Dispose();
            base.Dispose(disposing);
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat(SKEncodedImageFormat native) => Native = native;

            internal SKEncodedImageFormat Native { get; }

            public static CompressFormat Jpeg { get; } = new(SKEncodedImageFormat.Jpeg);
            public static CompressFormat Png { get; } = new(SKEncodedImageFormat.Png);
        }
    }

    public static class BitmapFactory
    {
        public static Task<Bitmap?> DecodeFileDescriptorAsync(FileDescriptor? fd) => Task.Run(() =>
        {
            using var stream = fd!.Open();
            return SKBitmap.Decode(stream) is { } bitmap ? new Bitmap(bitmap) : null;
        });
    }
}

namespace Android.Media
{
    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        Rotate180 = 3,
        Rotate90 = 6,
        Rotate270 = 8,
    }

    public sealed class MediaFormat(IntPtr javaReference, JniHandleOwnership transfer) : Java.Lang.Object(javaReference, transfer);

    public sealed class MediaExtractor(IntPtr javaReference, JniHandleOwnership transfer) : Java.Lang.Object(javaReference, transfer);

    public sealed class MediaMetadataRetriever(IntPtr javaReference, JniHandleOwnership transfer) : Java.Lang.Object(javaReference, transfer);

    public sealed class MediaCodec
    {
        public sealed class BufferInfo(IntPtr javaReference, JniHandleOwnership transfer) : Java.Lang.Object(javaReference, transfer);
    }
}

namespace AndroidX.ExifInterface.Media
{
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly int _orientation;

        public ExifInterface(FileDescriptor fileDescriptor)
        {
            using var stream = fileDescriptor.Open();
            using var data = SKData.Create(stream);
            using var codec = SKCodec.Create(data);
            _orientation = codec is null ? 0 : (int)codec.EncodedOrigin;
        }

        /// <summary>
        /// Only the orientation tag is read; any other tag gives defaultValue here, while AndroidX
        /// reads it from the file.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && _orientation != 0 ? _orientation : defaultValue;
    }
}
