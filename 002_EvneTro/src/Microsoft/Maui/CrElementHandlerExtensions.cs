using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui;

public static class CrElementHandlerExtensions
{
  public static System.IServiceProvider GetServiceProvider(this IElementHandler handler)
  {
    // A handler not yet connected to a host has no context, which gives the first error.
    return (handler.MauiContext ?? throw new System.InvalidOperationException("Unable to find the context. The MauiContext property should have been set by the host.")).Services
           ?? throw new System.InvalidOperationException("Unable to find the service provider. The MauiContext property should have been set by the host.");
  }

  /// <summary>
  /// These overloads return default when the service is absent; the cast throws if the type differs
  /// from T.
  /// </summary>
  public static T GetService<T>(this IElementHandler handler, System.Type type)
  {
    return (T)handler.GetServiceProvider().GetService(type);
  }

  public static T GetService<T>(this IElementHandler handler)
  {
    return handler.GetServiceProvider().GetService<T>();
  }

  /// <summary>
  /// These overloads throw when the service is not registered.
  /// </summary>
  public static T GetRequiredService<T>(this IElementHandler handler, System.Type type)
  {
    return (T)handler.GetServiceProvider().GetRequiredService(type);
  }

  public static T GetRequiredService<T>(this IElementHandler handler)
  {
    return handler.GetServiceProvider().GetRequiredService<T>();
  }
}
