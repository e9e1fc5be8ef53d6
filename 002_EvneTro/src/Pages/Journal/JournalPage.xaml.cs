/*
 * Binds the injected journal page model and resets the entry list to its top each time the page
 * appears.
 */
using EvneTro.Controls;
using EvneTro.PageModels.Journal;
using DevExpress.Maui.CollectionView;

namespace EvneTro.Pages.Journal;

public partial class JournalPage : MainContentPage
{
    public JournalPage(JournalPageModel model)
    {
        InitializeComponent();
        BindingContext = model;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Scrolling to index 0 discards any scroll position kept from an earlier visit.
        CvJournalEntries.ScrollTo(0);
    }
}
