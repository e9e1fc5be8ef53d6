/*
 * Shows a toast with an optional duration, action and icon string, and toggles toast visibility.
 */
using System;

namespace EvneTro.Services
{
    public interface IToastService
    {
        void Show(string message, TimeSpan? duration = null, ToastAction? toastAction = null, string icon = "\uE131");

        void SetIsVisible(bool isVisible);
    }
}
