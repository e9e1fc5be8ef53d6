namespace EvneTro.Pages;

public partial class ModuleAssignedNotificationTemplate : DataTemplate
{
    public ModuleAssignedNotificationTemplate()
    {
        // Loads the layout declared in the XAML.
        InitializeComponent();
    }
}
