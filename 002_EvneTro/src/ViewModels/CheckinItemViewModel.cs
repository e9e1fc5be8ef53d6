using System.Collections.ObjectModel;
using System.ComponentModel;
using IxtaTra.Client.Models.Journal;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.Messages.Journal;

namespace EvneTro.ViewModels;

public partial class CheckinItemViewModel : ObservableObject
{
    private readonly IMessenger _messenger;

    [ObservableProperty] private string _prompt;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(GroupName))] private CheckinPromptSelectionMode _selectionMode;    
    [ObservableProperty] private string? _additionalNotes;
    [ObservableProperty] private bool _isShared;
    
    private ObservableCollection<CheckinOptionViewModel>? _options;

    /// <summary>
    /// Multi-select returns a new value on every read, so no two options share a group; any other
    /// mode returns Prompt, so all options of this prompt share one group.
    /// </summary>
    public string GroupName => SelectionMode == CheckinPromptSelectionMode.MultiSelect ? Guid.NewGuid().ToString() : Prompt;
    
    public ObservableCollection<CheckinOptionViewModel>? Options
    {
        get => _options;
        set
        {
            // A replaced collection and its options are unhooked, so they stop reporting.
            if (_options != null && _options != value)
            {
                foreach (var option in _options)
                {
                    option.PropertyChanged -= Option_PropertyChanged;
                }

                _options.CollectionChanged -= Options_CollectionChanged;
            }

            // Only a new, non-null collection is hooked, both its current options and later adds,
            // so selection changes on any option are reported.
            if(SetProperty(ref _options, value) && _options != null)
            {
                foreach (var option in _options)
                {
                    option.PropertyChanged += Option_PropertyChanged;
                }

                _options.CollectionChanged += Options_CollectionChanged;
            }
        }
    }

    /// <summary>
    /// Keeps option subscriptions in step with adds and removes. A clear gives no old items, so
    /// cleared options stay hooked, and Option_PropertyChanged skips those no longer listed.
    /// </summary>
    private void Options_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
        {
            foreach (var oldItem in e.OldItems)
            {
                ((CheckinOptionViewModel) oldItem).PropertyChanged -= Option_PropertyChanged;
            }
        }

        if (e.NewItems != null)
        {
            foreach (var newItem in e.NewItems)
            {
                ((CheckinOptionViewModel) newItem).PropertyChanged += Option_PropertyChanged;
            }
        }
    }

    private void Option_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only selection changes of listed options are broadcast, and the message carries no data,
        // so receivers must re-read the options.
        if (e.PropertyName == nameof(CheckinOptionViewModel.IsSelected) && _options?.Contains((CheckinOptionViewModel) sender!) == true)
        {
            _messenger.Send(new CheckinOptionChangedMessage());
        }
    }

    public CheckinItemViewModel(IMessenger messenger)
    {
        _prompt = string.Empty;

        _messenger = messenger;
    }
}
