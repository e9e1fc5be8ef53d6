/*
 * Shows media items received on navigation and tracks a single selected item, exposing its image
 * or video URI. Selection changes arrive as messenger messages, which rewrite each item's
 * selection flag and raise change notifications. Whenever the collection property is announced as
 * changed and an item is selected, a scroll-to-index message is sent on a channel keyed by this
 * class's name. The messenger registration lasts until Dispose.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.Messages;
using EvneTro.ViewModels;
using DevExpress.Maui.Core.Internal;
using Nalu;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace EvneTro.PageModels.Journal;

public sealed partial class MediaGalleryPageModel
    : ObservableObject,
        IEnteringAware<List<MediaViewModel>>,
        IRecipient<MediaManagerSelectMediaFileMessage>,
        IDisposable,
        IMediaGalleryConfiguration
{
    private readonly IMessenger _messenger;

    public MediaGalleryPageModel(IMessenger messenger)
    {
        _messenger = messenger;
        _messenger.Register(this);
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SelectedImage), nameof(SelectedVideo))]
    private ObservableCollection<MediaViewModel> _mediaFiles = new();

    /// <summary>
    /// Null when no item is selected or the selected item is a video.
    /// </summary>
    public string? SelectedImage =>
        MediaFiles
            .FirstOrDefault(mf => mf?.IsSelected == true && mf.Type == MediaType.Image)
            ?.Uri;

    public string? SelectedVideo =>
        MediaFiles
            .FirstOrDefault(mf => mf?.IsSelected == true && mf.Type == MediaType.Video)
            ?.Uri;

    public bool IsMediaDeleteEnabled => false;

    public ValueTask OnEnteringAsync(List<MediaViewModel> intent)
    {
        MediaFiles = intent.ToObservableCollection();
        return ValueTask.CompletedTask;
    }

    public void Receive(MediaManagerSelectMediaFileMessage message)
    {
        var model = message.Value;
        if (model != null)
        {
            // Only the item with a matching Id ends up selected; if no Id matches, every item is
            // deselected.
            MediaFiles.ForEach(mf => mf.IsSelected = mf.Id == model.Id);
            // Announcing MediaFiles again is what makes OnPropertyChanged send the scroll message,
            // because changing the flags does not replace the collection.
            OnPropertyChanged(nameof(MediaFiles));
            OnPropertyChanged(nameof(SelectedImage));
            OnPropertyChanged(nameof(SelectedVideo));
        }
    }

    public void Dispose()
    {
        _messenger.UnregisterAll(this);
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.PropertyName == nameof(MediaFiles))
        {
            var selected = MediaFiles.FirstOrDefault(mf => mf.IsSelected);
            if (selected != null)
            {
                var selectedIndex = MediaFiles.IndexOf(selected);
                if (MediaFiles.Count > 0)
                {
                    _messenger.Send(
                        new CollectionViewScrollToMessage(selectedIndex),
                        nameof(MediaGalleryPageModel)
                    );
                }
            }
        }
    }
}
