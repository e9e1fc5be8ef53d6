namespace EvneTro.Services;

/// <summary>
/// Attribute used to specify a deferred invocation type.
/// </summary>
/// <param name="name">
/// Name of the deferred invocation.
/// </param>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class DeferredInvocationTypeAttribute(string name) : Attribute
{
    /// <summary>
    /// Names the invocation type; duplicate names across classes are not rejected here.
    /// </summary>
    public string Name { get; } = name;

    /// <summary>
    /// Controls whether the deferred invocation requires network
    /// availability before being processed.
    /// Defaults to true.
    /// </summary>
    public bool RequiresInternet { get; set; } = true;
}
