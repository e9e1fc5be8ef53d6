/*
 * Loads the push notification settings page from XAML and binds it to the page model it receives.
 */
using EvneTro.PageModels;

namespace EvneTro.Pages;

public sealed partial class PushNotificationSettingsPage
{
    public PushNotificationSettingsPage(PushNotificationSettingsPageModel model)
    {
        InitializeComponent();
        BindingContext = model;
    }
}
