/*
 * Turns taps on a media item's picture and delete area into messenger messages that carry the
 * item's MediaViewModel. A delete tap always sends a delete message. An image tap does nothing
 * while the item is encoding, shows a toast if the item has a fatal error, and otherwise asks for
 * either the gallery or file selection.
 */
using CommunityToolkit.Mvvm.Messaging;

using EvneTro.Messages;

namespace EvneTro.Pages.Journal.Templates {
    public sealed partial class PictureTemplate : DataTemplate, IDisposable {
        private readonly IMessenger _messenger;
        public PictureTemplate(IMessenger messenger) {
            InitializeComponent();
            _messenger = messenger;
        }
        private void OnDeleteTapped(object sender, TappedEventArgs e) {
            if (sender is VerticalStackLayout layout && layout.BindingContext is ViewModels.MediaViewModel vm) {
                _messenger.Send(new MediaManagerDeleteMessage(vm));
            }
        }
        private void OnImageTapped(object sender, TappedEventArgs e) {
            if (sender is Grid grid && grid.BindingContext is ViewModels.MediaViewModel vm) {
                // A fatal error takes priority, so an item that is still encoding but has failed
                // falls through to the toast.
                if (vm.HasFatalError is false && vm.IsEncoding is true) {
                    return;
                }
                if (vm.HasFatalError is true) {
                    Services.ToastService.BuildToast(I18n.Texts.FileUploadFailed, icon: "\uE131").Show();
                    return;
                }
                // The gallery opens only when the grid's parent is bound to a journal entry page
                // model; any other context sends the file selection message instead.
                if (grid.Parent.BindingContext is PageModels.Journal.JournalEntryPageModel) {
                    _messenger.Send(new MediaManagerShowGalleryMessage(vm));
                } else {
                    _messenger.Send(new MediaManagerSelectMediaFileMessage(vm));
                }
            }
        }
        public void Dispose() {
            _messenger.UnregisterAll(this);
        }
    }
}
