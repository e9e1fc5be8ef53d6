namespace EvneTro.Pages;

public partial class LessonAssignedNotificationTemplate : DataTemplate
{
    public LessonAssignedNotificationTemplate()
    {
        // Loads the layout declared in the XAML.
        InitializeComponent();
    }
}
