/*
 * Exposes the MAUI app's service provider, resolved from the current Application's handler on
 * first access and cached after that.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace EvneTro
{
    public static class ServiceLocator
    {
        private static readonly Lazy<IServiceProvider?> _serviceProviderLazy = new Lazy<IServiceProvider?>(() =>
        {
            return Application.Current!.Handler.GetServiceProvider();
        });

        public static IServiceProvider? ServiceProvider => _serviceProviderLazy.Value;
    }
}
