using DevExpress.Maui.Controls;
using EvneTro.PageModels.Popups;
using Microsoft.Extensions.DependencyInjection;

namespace EvneTro.Popups;

/// <summary>
/// Builds the popup registered for a popup model, with a model that gets the IPopupRef that closes
/// it. A popup closed without a result, for example by a scrim tap, completes with null.
/// </summary>
public sealed class PopupManager : IPopupManager
{
    private readonly IServiceProvider _serviceProvider;

    public PopupManager(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public Task<object> OpenAsync<TPopupModel>(PopupOptions? options = null) where TPopupModel : class
        => OpenAsync<TPopupModel>(_ => Task.CompletedTask, options);

    public Task<object> OpenAsync<TPopupModel>(Action<TPopupModel> onPresenting, PopupOptions? options = null)
        where TPopupModel : class
        => OpenAsync<TPopupModel>(model =>
        {
            onPresenting(model);
            return Task.CompletedTask;
        }, options);

    public async Task<object> OpenAsync<TPopupModel>(Func<TPopupModel, Task> onPresenting, PopupOptions? options = null)
        where TPopupModel : class
    {
        // Throws when no PopupDescriptor is registered for TPopupModel.
        var descriptor = _serviceProvider.GetRequiredService<PopupDescriptor<TPopupModel>>();
        var popupRef = new PopupRef();
        // Built through the wrapper so its constructor can ask for IPopupRef. The view is built
        // from the app provider.
        var model = ActivatorUtilities.CreateInstance<TPopupModel>(new PopupServiceProvider(_serviceProvider, popupRef));
        var popup = (DXPopup)ActivatorUtilities.CreateInstance(_serviceProvider, descriptor.ViewType);
        popup.BindingContext = model;
        // Without options, the defaults of a new PopupOptions apply.
        popup.CloseOnScrimTap = (options ?? new PopupOptions()).CloseOnScrimTap;

        // Runs before the popup opens, so the model is fully set up when it shows.
        await onPresenting(model);

        // The result completes through Close, or when IsOpen turns false by any other route.
        popupRef.Open(popup);
        var result = await popupRef.Result;
        (model as IDisposable)?.Dispose();

        return result!;
    }

    private sealed class PopupRef : IPopupRef
    {
        /// <summary>
        /// Both Close and the IsOpen handler use TrySetResult, so the first one wins and later ones
        /// are ignored.
        /// </summary>
        private readonly TaskCompletionSource<object?> _result = new();
        private DXPopup? _popup;

        public Task<object?> Result => _result.Task;

        public void Open(DXPopup popup)
        {
            _popup = popup;
            popup.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(DXPopup.IsOpen) && !popup.IsOpen)
                {
                    _result.TrySetResult(null);
                }
            };
            popup.IsOpen = true;
        }

        public void Close(object? result = null)
        {
            // Set before closing: IsOpen going false makes the handler try null, which must lose
            // to this result.
            _result.TrySetResult(result);
            // Close before Open still completes the result; there is no popup to hide yet.
            if (_popup is not null)
            {
                _popup.IsOpen = false;
            }
        }
    }

    /// <summary>
    /// Hands the popup's own IPopupRef to the model's constructor; every other service comes from
    /// the app.
    /// </summary>
    private sealed class PopupServiceProvider(IServiceProvider serviceProvider, IPopupRef popupRef) : IServiceProvider
    {
        public object? GetService(Type serviceType) =>
            serviceType == typeof(IPopupRef) ? popupRef : serviceProvider.GetService(serviceType);
    }
}
