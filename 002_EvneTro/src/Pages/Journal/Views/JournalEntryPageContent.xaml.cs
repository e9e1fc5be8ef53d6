using DevExpress.Maui.CollectionView;
using EvneTro.Controls;

namespace EvneTro.Pages.Journal.Views;

public partial class JournalEntryPageContent : ViewBase
{
    public JournalEntryPageContent()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The media strip, which the page scrolls to a media item when the page model asks.
    /// </summary>
    public DXCollectionView MediaFilesCollectionView => MediaCollectionView;
}
