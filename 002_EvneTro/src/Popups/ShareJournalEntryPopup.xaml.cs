/*
 * Code-behind whose only logic loads the popup's XAML-declared layout when constructed.
 */
namespace EvneTro.Popups;

public partial class ShareJournalEntryPopup
{
    public ShareJournalEntryPopup()
    {
        // Until this runs, elements declared in the XAML are not built.
        InitializeComponent();
    }
}
