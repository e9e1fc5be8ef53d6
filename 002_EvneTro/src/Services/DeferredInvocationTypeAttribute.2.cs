namespace EvneTro.Services;

/// <summary>
/// An attribute that declares an invocation that can be stored for deferred invocation
/// </summary>
/// <param name="MethodName">The name to lookup during invocation</param>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class DeferredInvocationTypeAttribute(string MethodName) : Attribute
{
    /// <summary>
    /// Lookup name for invocation
    /// </summary>
    public string MethodName { get; } = MethodName;
}
