// Stands in for Mono.Android's Java.Lang, Java.IO, Java.Util and Java.Nio types that the bindings and the app use.
// A peer made in C# (new Object()) is its own Java object; a peer of a bound class wraps the Java object that
// its stand-in constructor or method returned.
using Android.Runtime;
using Java.Interop;
using StandIn;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        public Object() => SetHandle(JniHandles.NewRef(this), JniHandleOwnership.TransferLocalRef);

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
            {
                SetHandle(handle, transfer);
            }
        }

        public IntPtr Handle { get; private set; }

        public JniObjectReference PeerReference => new(Handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            var javaObject = JniHandles.Get(value)!;
            Handle = transfer == JniHandleOwnership.DoNotTransfer ? JniHandles.NewRef(javaObject) : value;
            JniHandles.Bind(javaObject, this);
        }

        public static T? GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            (T?)JniHandles.PeerOf(JniHandles.Take(handle, transfer), typeof(T));

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            JniHandles.Delete(Handle);
            Handle = IntPtr.Zero;
        }
    }

    public abstract class Enum : Object
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public abstract class Number : Object
    {
        protected Number(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public sealed class Integer(IntPtr javaReference, JniHandleOwnership transfer) : Number(javaReference, transfer);

    public sealed class Long(IntPtr javaReference, JniHandleOwnership transfer) : Number(javaReference, transfer);

    public sealed class Double(IntPtr javaReference, JniHandleOwnership transfer) : Number(javaReference, transfer);

    public class Throwable(string? message) : System.Exception(message), IJavaObject
    {
        IntPtr _handle;

        public IntPtr Handle => _handle == IntPtr.Zero ? _handle = JniHandles.NewRef(this) : _handle;

        public void Dispose() => JniHandles.Delete(_handle);
    }

    public class Exception(string? message) : Throwable(message);
}

namespace Java.IO
{
    public class IOException(string? message) : Java.Lang.Exception(message);

    public class FileNotFoundException(string? message) : IOException(message);

    public class File(string pathname) : Java.Lang.Object
    {
        /// <summary>
        /// Path.GetFullPath resolves the path against the process's current directory and drops "."
        /// and ".." segments, whereas Java's getAbsolutePath resolves it against user.dir and keeps
        /// those segments as written.
        /// </summary>
        public string AbsolutePath { get; } = System.IO.Path.GetFullPath(pathname);
    }

    /// <summary>
    /// Java's FileDescriptor wraps an open operating-system descriptor, but this stub holds only a
    /// path, and each Open call opens the file for reading afresh by that path.
    /// </summary>
    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path) => Path = path;

        internal string Path { get; }

        internal Stream Open() => System.IO.File.OpenRead(Path);
    }
}

namespace Java.Util
{
    public sealed class Date(IntPtr javaReference, JniHandleOwnership transfer) : Java.Lang.Object(javaReference, transfer);
}

namespace Java.Nio
{
    public sealed class ByteBuffer(IntPtr javaReference, JniHandleOwnership transfer) : Java.Lang.Object(javaReference, transfer);
}
