using System.Runtime.CompilerServices;
using Microsoft.Maui.Handlers;

namespace EvneTro.Handlers;

/// <summary>
/// Hides the soft keyboard when a tap lands outside the focused input of a page that sets HideSoftInputOnTapped.
/// MainActivity watches the taps, as toolbars intercept them before the page; these mappings tell it which native
/// views belong to such inputs.
/// </summary>
public static class HideSoftInputOnTapHandlerMappings
{
    private static readonly ConditionalWeakTable<Android.Views.View, VisualElement> s_inputs = new();

    public static void MapHideSoftInputOnTapped(IPageHandler handler, ContentPage page)
    {
    }

    public static void MapInputIsFocused(IViewHandler handler, VisualElement input)
    {
        if (handler.PlatformView is Android.Views.View view)
        {
            s_inputs.AddOrUpdate(view, input);
        }
    }

    public static bool RequiresKeyboardDismissal(Android.Views.View view)
    {
        if (!s_inputs.TryGetValue(view, out var input) || !input.IsFocused)
        {
            return false;
        }

        Element? element = input;
        while (element is not null and not Page)
        {
            element = element.Parent;
        }

        return element is ContentPage { HideSoftInputOnTapped: true };
    }

    public static void DismissKeyboard(Android.Views.View view)
    {
        if (s_inputs.TryGetValue(view, out var input))
        {
            input.Unfocus();
        }
    }
}
