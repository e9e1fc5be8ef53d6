// Stands in for Mono.Android's Android.Runtime: binding attributes, reference ownership, JNIEnv string/array
// marshalling and JavaList, all over the handle table of StandIn.JniHandles.
using Java.Interop;
using StandIn;

namespace Android.Runtime;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public sealed class RegisterAttribute(string name) : Attribute
{
    public RegisterAttribute(string name, string signature, string connector) : this(name)
    {
        Signature = signature;
        Connector = connector;
    }

    public string Name { get; } = name;
    public string? Signature { get; }
    public string? Connector { get; }
    public bool DoNotGenerateAcw { get; set; }
}

[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Field | AttributeTargets.Property)]
public sealed class GeneratedEnumAttribute : Attribute;

public enum JniHandleOwnership
{
    DoNotTransfer = 0,
    TransferLocalRef = 1,
    TransferGlobalRef = 2,
}

public interface IJavaObject : IDisposable
{
    IntPtr Handle { get; }
}

public class XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : JniPeerMembers(jniPeerTypeName, managedPeerType);

public static class JNIEnv
{
    public static IntPtr NewString(string? text) => text is null ? IntPtr.Zero : JniHandles.NewRef(text);

    public static string? GetString(IntPtr value, JniHandleOwnership transfer) => (string?)JniHandles.Take(value, transfer);

    public static void DeleteLocalRef(IntPtr handle) => JniHandles.Delete(handle);

    public static IntPtr NewArray(byte[]? array) => array is null ? IntPtr.Zero : JniHandles.NewRef(array.Clone());

    public static void CopyArray(IntPtr src, byte[] dest) => ((byte[])JniHandles.Get(src)!).CopyTo(dest, 0);

    public static Array? GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
    {
        if (JniHandles.Take(array_ptr, transfer) is not Array source)
        {
            return null;
        }
        var result = Array.CreateInstance(element_type, source.Length);
        for (var i = 0; i < source.Length; i++)
        {
            result.SetValue(JniHandles.PeerOf(source.GetValue(i), element_type), i);
        }
        return result;
    }
}

/// <summary>
/// A managed List copy here, whereas Mono.Android's JavaList wraps a java.util.ArrayList through
/// its handle, so changes to it reach the Java side.
/// </summary>
public class JavaList<T>(IEnumerable<T> items) : List<T>(items)
{
    public static IntPtr ToLocalJniHandle(IList<T>? items) =>
        items is null ? IntPtr.Zero : JniHandles.NewRef(items.Select(item => JniHandles.JavaSide(item)).ToList());

    public static IList<T>? FromJniHandle(IntPtr handle, JniHandleOwnership transfer) =>
        JniHandles.Take(handle, transfer) is IEnumerable<object?> list
            ? new JavaList<T>(list.Select(item => (T)JniHandles.PeerOf(item, typeof(T))!))
            : null;
}
