namespace EvneTro.Pages;

public partial class NewJournalCommentNotificationTemplate : DataTemplate
{
    public NewJournalCommentNotificationTemplate()
    {
        // Loads the layout declared in the XAML.
        InitializeComponent();
    }
}
