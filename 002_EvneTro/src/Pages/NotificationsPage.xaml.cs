/*
 * Gives the notifications page its page model as binding context and makes its list pick a
 * template for each notification type.
 */
using EvneTro.PageModels;
using EvneTro.ViewModels.Notifications;

namespace EvneTro.Pages;

public partial class NotificationsPage
{
    public NotificationsPage(NotificationsPageModel notificationsPageModel)
    {
        BindingContext = notificationsPageModel;
        InitializeComponent();

        // This runs after InitializeComponent, because the CollectionView field is only set once
        // the XAML is loaded.
        CollectionView.ItemTemplate = new NotificationDataTemplateSelector();
    }
}
