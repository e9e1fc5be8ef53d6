/*
 * Turns taps on a media item into messenger messages: delete taps request removal, and video taps
 * show a failure toast, do nothing while encoding, or open the gallery or select the file. Dispose
 * unregisters this template from the messenger.
 */
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.I18n;
using EvneTro.Messages;
using EvneTro.PageModels.Journal;
using EvneTro.Services;

namespace EvneTro.Pages.Journal.Templates;

public sealed partial class VideoTemplate : DataTemplate, IDisposable
{
    private readonly IMessenger _messenger;

    public VideoTemplate(IMessenger messenger)
    {
        InitializeComponent();
        _messenger = messenger;
    }

    private void OnDeleteTapped(object sender, TappedEventArgs e)
    {
        if (sender is VerticalStackLayout { BindingContext: ViewModels.MediaViewModel file })
        {
            _messenger.Send(new MediaManagerDeleteMessage(file));
        }
    }

    private void OnVideoTapped(object sender, TappedEventArgs e)
    {
        if (sender is not Grid { BindingContext: ViewModels.MediaViewModel file } grid) return;
        // A fatal error takes precedence over encoding, so a failed file always shows the toast.
        switch (file.HasFatalError)
        {
            case false when file.IsEncoding: return;
            case true:
                ToastService.BuildToast(Texts.FileUploadFailed, null, null, "\uE131").Show();
                return;
        }

        // Items inside the journal entry page open the gallery; elsewhere the tap selects the
        // file.
        if (grid.Parent.BindingContext is JournalEntryPageModel)
        {
            _messenger.Send(new MediaManagerShowGalleryMessage(file));
        }
        else
        {
            _messenger.Send(new MediaManagerSelectMediaFileMessage(file));
        }
    }

    public void Dispose()
    {
        _messenger.UnregisterAll(this);
    }
}
