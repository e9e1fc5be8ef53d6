/*
 * Resolves services from a handler's service provider, either optionally or as required, and
 * either by a runtime Type cast to T or by the generic type argument.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui;

public static class CrElementHandlerExtensions
{
  public static T GetService<T>(this IElementHandler handler, System.Type type)
  {
    // A resolved object that is not a T makes this cast throw InvalidCastException.
    return (T)handler.GetServiceProvider().GetService(type);
  }

  public static T GetService<T>(this IElementHandler handler)
  {
    return handler.GetServiceProvider().GetService<T>();
  }

  public static T GetRequiredService<T>(this IElementHandler handler, System.Type type)
  {
    return (T)handler.GetServiceProvider().GetRequiredService(type);
  }

  public static T GetRequiredService<T>(this IElementHandler handler)
  {
    return handler.GetServiceProvider().GetRequiredService<T>();
  }
}
