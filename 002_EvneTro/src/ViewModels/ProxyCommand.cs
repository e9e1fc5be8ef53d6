/*
 * Provides a XAML markup extension that produces an async command whose parameter is another
 * IAsyncRelayCommand. Executing it runs that inner command with the binding context of the element
 * the extension is applied to.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System;

namespace EvneTro.ViewModels
{
    public class ProxyCommand : IMarkupExtension<IAsyncRelayCommand>
    {
        public const bool BlocksConcurrentExecutions = true;

        public IAsyncRelayCommand ProvideValue(IServiceProvider xamlProvider)
        {
            var target = xamlProvider.GetRequiredService<IProvideValueTarget>();

            return new AsyncRelayCommand<IAsyncRelayCommand>(parentCommand =>
            {
                // The target is captured when the markup is resolved, but its BindingContext is
                // read on each execution, so later context changes are used. The cast requires a
                // BindableObject target.
                object param = ((BindableObject)target.TargetObject).BindingContext;
                return parentCommand.ExecuteAsync(param);
            });
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
