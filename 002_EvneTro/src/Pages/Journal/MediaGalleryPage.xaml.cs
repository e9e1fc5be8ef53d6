/*
 * Scrolls the media collection when a scroll message arrives on the page model's channel, reports
 * playback failures to Sentry as errors, and keeps the player as wide as its container; Dispose
 * undoes the constructor's messenger registration and disconnects the player handler.
 */
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.Messages;
using EvneTro.PageModels.Journal;
using Sentry;

namespace EvneTro.Pages.Journal;

public sealed partial class MediaGalleryPage : ContentPage, IRecipient<CollectionViewScrollToMessage>, IDisposable
{
    private readonly IDispatcher _dispatcher;
    private readonly IMessenger _messenger;
    private readonly IHub _sentryHub;

    public MediaGalleryPage(MediaGalleryPageModel model, IDispatcher dispatcher, IMessenger messenger, IHub sentryHub)
    {
        InitializeComponent();

        BindingContext = model;

        _dispatcher = dispatcher;
        _messenger = messenger;
        _sentryHub = sentryHub;

        // The string token limits delivery to messages sent with the channel name
        // "MediaGalleryPageModel".
        _messenger.Register<CollectionViewScrollToMessage, string>(this, nameof(MediaGalleryPageModel));
    }

    public void Receive(CollectionViewScrollToMessage message) {
        var index = message.Value;
        // The dispatcher runs ScrollTo on the UI thread, whatever thread sent the message.
        _dispatcher.Dispatch(() => CvMediaFiles.ScrollTo(index));
    }
    
    private void MediaElement_OnMediaFailed(object sender, MediaFailedEventArgs e) {
        _sentryHub.CaptureMessage(e.ErrorMessage, SentryLevel.Error); 
    }

    private void Container_OnSizeChanged(object sender, EventArgs e) {
        // Zero-size layout passes are ignored so the player never gets width 0.
        if (sender is not VisualElement { Width: > 0, Height: > 0 } view) return;

        Player.WidthRequest = view.Width;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Player.Handler?.DisconnectHandler();
        _messenger.UnregisterAll(this);
    }
}
