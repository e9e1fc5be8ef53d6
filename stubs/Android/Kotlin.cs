// Stands in for the Xamarin.Kotlin.StdLib and Xamarin.KotlinX.Coroutines bindings (types the compressor binding
// names) and for the resource designer base classes of the Android build.
using Android.Runtime;

namespace Kotlin
{
    public sealed class Pair(IntPtr javaReference, JniHandleOwnership transfer) : Java.Lang.Object(javaReference, transfer);
}

namespace Kotlin.Coroutines
{
    public interface ICoroutineContext : IJavaObject;

    public interface IContinuation : IJavaObject;
}

namespace Xamarin.KotlinX.Coroutines
{
    public interface ICoroutineScope : IJavaObject
    {
        Kotlin.Coroutines.ICoroutineContext CoroutineContext { get; }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant;

    public class Resource;
}
