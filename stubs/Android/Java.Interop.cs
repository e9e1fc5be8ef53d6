// Stands in for Java.Interop (JNI references, argument values, peer member tables): a "JNI handle" is an id in
// StandIn.JniHandles, and every member call goes to the Java stand-in registered in StandIn.JavaClasses.
using System.Runtime.InteropServices;
using StandIn;

namespace Java.Interop;

public interface IJavaPeerable
{
    JniObjectReference PeerReference { get; }
}

/// <summary>
/// Holds only a handle; Java.Interop's reference also records whether it is local, global or weak.
/// </summary>
public readonly struct JniObjectReference(IntPtr handle)
{
    public IntPtr Handle { get; } = handle;

    internal static JniObjectReference Local(object? value) => new(value is null ? IntPtr.Zero : JniHandles.NewRef(value));
}

[StructLayout(LayoutKind.Explicit)]
public struct JniArgumentValue
{
    [FieldOffset(0)] internal bool z;
    [FieldOffset(0)] internal int i;
    [FieldOffset(0)] internal long j;
    [FieldOffset(0)] internal float f;
    [FieldOffset(0)] internal double d;
    [FieldOffset(0)] internal IntPtr l;

    public JniArgumentValue(bool value) { this = default; z = value; }
    public JniArgumentValue(int value) { this = default; i = value; }
    public JniArgumentValue(long value) { this = default; j = value; }
    public JniArgumentValue(float value) { this = default; f = value; }
    public JniArgumentValue(double value) { this = default; d = value; }
    public JniArgumentValue(IntPtr value) { this = default; l = value; }
}

public sealed class JniType(string name)
{
    public string Name { get; } = name;
    public JniObjectReference PeerReference { get; } = JniObjectReference.Local(new JavaClass(name));
}

public class JniPeerMembers
{
    public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
    {
        JniPeerTypeName = jniPeerTypeName;
        ManagedPeerType = managedPeerType;
        JniPeerType = new JniType(jniPeerTypeName);
        InstanceMethods = new JniInstanceMethods(jniPeerTypeName);
        StaticMethods = new JniStaticMethods(jniPeerTypeName);
        StaticFields = new JniStaticFields(jniPeerTypeName);
    }

    public string JniPeerTypeName { get; }
    public Type ManagedPeerType { get; }
    public JniType JniPeerType { get; }
    public JniInstanceMethods InstanceMethods { get; }
    public JniStaticMethods StaticMethods { get; }
    public JniStaticFields StaticFields { get; }
}

public sealed unsafe class JniInstanceMethods(string className)
{
    object? Call(string member, IJavaPeerable? self, JniArgumentValue* args) =>
        JavaClasses.Call(className, member, self is null ? null : JniHandles.Get(self.PeerReference.Handle), args);

    public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) =>
        JniObjectReference.Local(Call("<init>." + constructorSignature, null, parameters));

    public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) { }

    public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
        JniObjectReference.Local(Call(encodedMember, self, parameters));
    public JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
        JniObjectReference.Local(Call(encodedMember, self, parameters));
    public void InvokeNonvirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Call(encodedMember, self, parameters);
    public bool InvokeNonvirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool)Call(encodedMember, self, parameters)!;
    public int InvokeNonvirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)Call(encodedMember, self, parameters)!;
    public long InvokeNonvirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (long)Call(encodedMember, self, parameters)!;
    public float InvokeNonvirtualSingleMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (float)Call(encodedMember, self, parameters)!;
    public double InvokeNonvirtualDoubleMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (double)Call(encodedMember, self, parameters)!;
}

public sealed unsafe class JniStaticMethods(string className)
{
    public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => JavaClasses.Call(className, encodedMember, null, parameters);
    public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) =>
        JniObjectReference.Local(JavaClasses.Call(className, encodedMember, null, parameters));
    public int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => (int)JavaClasses.Call(className, encodedMember, null, parameters)!;
    public long InvokeInt64Method(string encodedMember, JniArgumentValue* parameters) => (long)JavaClasses.Call(className, encodedMember, null, parameters)!;
}

public sealed unsafe class JniStaticFields(string className)
{
    public JniObjectReference GetObjectValue(string encodedMember) => JniObjectReference.Local(JavaClasses.Call(className, encodedMember, null, null));
}
