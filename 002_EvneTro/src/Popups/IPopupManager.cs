/*
 * Opens a popup by its model type and awaits an object result; the overloads let callers configure
 * the model before it shows, either synchronously or asynchronously.
 */
using EvneTro.PageModels.Popups;

namespace EvneTro.Popups;
public interface IPopupManager
{
    Task<object> OpenAsync<TPopupModel>(
        PopupOptions? options = null) where TPopupModel : class;

    Task<object> OpenAsync<TPopupModel>(
        Action<TPopupModel> onPresenting,
        PopupOptions? options = null) where TPopupModel : class;

    Task<object> OpenAsync<TPopupModel>(
        Func<TPopupModel, Task> onPresenting,
        PopupOptions? options = null) where TPopupModel : class;
}
