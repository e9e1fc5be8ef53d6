// Stands in for the Java VM under Mono.Android: the table of JNI references, the link between Java objects and
// their managed peers, the registry of Java classes written as small C# stand-ins, and calls from Java into
// managed peers by their [Register] name and signature.
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Android.Runtime;
using Java.Interop;

namespace StandIn;

public sealed record JavaClass(string Name);

public static class JniHandles
{
    static readonly ConcurrentDictionary<IntPtr, object> _table = new();
    static readonly ConditionalWeakTable<object, Java.Lang.Object> _peers = new();
    static long _next;

    public static IntPtr NewRef(object value)
    {
        var handle = (IntPtr)Interlocked.Increment(ref _next);
        _table[handle] = value;
        return handle;
    }

    public static object? Get(IntPtr handle) =>
        handle == IntPtr.Zero ? null
        : _table.TryGetValue(handle, out var value) ? value
        : throw new InvalidOperationException($"JNI ERROR: invalid reference 0x{handle:x}");

    public static void Delete(IntPtr handle) => _table.TryRemove(handle, out _);

    internal static object? Take(IntPtr handle, JniHandleOwnership transfer)
    {
        var value = Get(handle);
        if (transfer == JniHandleOwnership.TransferLocalRef)
        {
            Delete(handle);
        }
        return value;
    }

    internal static void Bind(object javaObject, Java.Lang.Object peer) => _peers.AddOrUpdate(javaObject, peer);

    /// <summary>The object that Java sees for a managed value: a peer's Java object, or the value itself.</summary>
    public static object? JavaSide(object? value) => value is IJavaObject peer ? Get(peer.Handle) : value;

    /// <summary>The managed peer of type <paramref name="type"/> for a Java object, made on first use.</summary>
    public static object? PeerOf(object? javaObject, Type type)
    {
        if (javaObject is null || type.IsInstanceOfType(javaObject))
        {
            return javaObject;
        }
        if (_peers.TryGetValue(javaObject, out var peer) && type.IsInstanceOfType(peer))
        {
            return peer;
        }
        return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
            [NewRef(javaObject), JniHandleOwnership.TransferLocalRef], null);
    }
}

public static class JavaClasses
{
    static readonly ConcurrentDictionary<string, Func<object?, object?[], object?>> _members = new();

    static JavaClasses() => LightCompressor.Register();

    /// <summary>Registers the Java body of <paramref name="member"/> ("name.signature", constructors as "&lt;init&gt;.signature").</summary>
    public static void Register(string className, string member, Func<object?, object?[], object?> body) =>
        _members[className + "#" + member] = body;

    internal static unsafe object? Call(string className, string member, object? self, JniArgumentValue* args)
    {
        if (!_members.TryGetValue(className + "#" + member, out var body))
        {
            throw new MissingMemberException($"No stand-in for Java member {className.Replace('/', '.')}.{member}");
        }
        return body(self, ReadArguments(member, args));
    }

    static unsafe object?[] ReadArguments(string member, JniArgumentValue* args)
    {
        var open = member.IndexOf('(');
        if (open < 0)
        {
            return [];
        }
        var signature = member[(open + 1)..member.IndexOf(')')];
        var values = new List<object?>();
        for (int i = 0, n = 0; i < signature.Length; n++)
        {
            var type = signature[i];
            while (signature[i] == '[') i++;
            if (signature[i] == 'L') i = signature.IndexOf(';', i);
            i++;
            values.Add(type switch
            {
                'Z' => args[n].z,
                'I' => args[n].i,
                'J' => args[n].j,
                'F' => args[n].f,
                'D' => args[n].d,
                _ => JniHandles.Get(args[n].l),
            });
        }
        return [.. values];
    }

    /// <summary>A call from Java into a managed peer, found by the Java name and signature of its [Register] attribute.</summary>
    public static object? CallPeer(object peer, string name, string signature, params object?[] args)
    {
        var type = peer.GetType();
        var method = type.GetInterfaces().SelectMany(i => i.GetMethods()).Concat(type.GetMethods())
            .FirstOrDefault(m => m.GetCustomAttribute<RegisterAttribute>() is { } r && r.Name == name && r.Signature == signature)
            ?? throw new MissingMethodException($"{type} has no Java method {name}{signature}");
        try
        {
            return method.Invoke(peer, args);
        }
        catch (TargetInvocationException e) when (e.InnerException is not null)
        {
            ExceptionDispatchInfo.Throw(e.InnerException);
            throw;
        }
    }
}
