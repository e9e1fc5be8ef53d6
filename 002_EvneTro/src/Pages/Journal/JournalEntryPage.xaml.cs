/*
 * Scrolls the page's media files list to an index sent as a message on the token keyed by the page
 * model's name. The constructor binds the model and registers for those messages, and Dispose
 * removes the registration.
 */
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.Constants;
using EvneTro.Controls;
using EvneTro.Converters;
using EvneTro.Messages;
using EvneTro.PageModels.Journal;
using EvneTro.Pages.Journal.Views;
using DevExpress.Maui.CollectionView;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
namespace EvneTro.Pages.Journal;

public sealed partial class JournalEntryPage : ContentPage, IRecipient<CollectionViewScrollToMessage>, IDisposable
{
    private readonly IDispatcher _dispatcher;
    private readonly IMessenger _messenger;

    public JournalEntryPage(JournalEntryPageModel model, IDispatcher dispatcher, IMessenger messenger)
    {
        InitializeComponent();
        BindingContext = model;

        _dispatcher = dispatcher;
        _messenger = messenger;

        // Only messages sent with this same string token reach Receive.
        _messenger.Register<CollectionViewScrollToMessage, string>(this, nameof(JournalEntryPageModel));
    }

    public void Receive(CollectionViewScrollToMessage message)
    {
        var index = message.Value;

        // Any other content shape, or a null collection view, drops the message silently.
        if (Content is ChooseTemplate { Content: JournalEntryPageContent { MediaFilesCollectionView: { } mediaFilesCollectionView } })
        {
            // The scroll is queued on the dispatcher rather than run inline in Receive.
            _dispatcher.Dispatch(() => mediaFilesCollectionView.ScrollTo(index));
        }
    }

    public void Dispose()
    {
        // Without this, the messenger keeps delivering scroll messages to this page.
        _messenger.UnregisterAll(this);
    }
}
