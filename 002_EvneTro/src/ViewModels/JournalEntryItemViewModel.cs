/*
 * Backs one journal entry in a list, exposing derived share, delete and update texts and commands
 * that open its context menu, share it with providers picked in a popup, delete it after
 * confirmation, or open it on its own page. Sharing and deleting go through the journal state, and
 * delete failures go to Sentry instead of the caller. ContextMenuPopup must be set before the
 * menu, share or delete commands run.
 */
using System.Collections.Immutable;
using System.Linq;
using IxtaTra.Client.Models.Journal;
using EvneTro.Controls;
using EvneTro.I18n;
using EvneTro.Messages;
using EvneTro.PageModels.Journal;
using EvneTro.Popups;
using EvneTro.Services;
using EvneTro.States;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MongoDB.Bson;
using Nalu;
using Sentry;

namespace EvneTro.ViewModels;

public partial class JournalEntryItemViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly IJournalState _journalState;
    private readonly IPopupManager _popupManager;
    private readonly IHub _sentryHub;
    private readonly IMediaManagerService _mediaManagerService;
    private readonly IToastService _toastService;
    private readonly IAuthenticationState _authState;
    private readonly TimeProvider _timeProvider;

    [ObservableProperty] private bool _isUnread;

    public JournalEntryItemViewModel(JournalEntry journalEntry, INavigationService navigationService, IJournalState journalState, IPopupManager popupManager, IHub sentryHub, IMediaManagerService mediaManagerService, IToastService toastService, IAuthenticationState authState,TimeProvider timeProvider)
    {
        _navigationService = navigationService;
        _journalState = journalState;
        _popupManager = popupManager;
        _sentryHub = sentryHub;
        _mediaManagerService = mediaManagerService;
        _toastService = toastService;
        _authState = authState;
        _timeProvider = timeProvider;

        Entry = journalEntry;
    }

    public IControlledPopup? ContextMenuPopup { get; set; }

    public JournalEntry Entry { get; set; }

    /// <summary>
    /// Sharing is offered only for an unshared entry, when the user has at least one associated
    /// provider and there is content: non-blank body, a file, or a selected template response
    /// value.
    /// </summary>
    public bool DisplayShareOption => !IsShared && _authState.AssociatedProviders.Count > 0 &&
                 (!string.IsNullOrWhiteSpace(Entry.Content.Body) ||
                  Entry.Content.Files?.Count > 0 ||
                  Entry.TemplateFeedback?.PromptResponses.SelectMany(p => p.SelectedValues).Any() == true);

    public bool IsShared => Entry.SharedWith?.Count > 0;
    public string SharedText => IsShared ? Texts.SharedWithProvider : Texts.Unshared;
    
    public string LastUpdated => $"{Texts.Updated}: {Entry.UpdatedAt.ToLocalTime():d}";

    /// <summary>
    /// The tap command is bound to this check, so an entry whose Id is still ObjectId.Empty cannot
    /// be opened.
    /// </summary>
    public bool CanExecuteTap => Entry.Id != ObjectId.Empty;
    
    public string JournalDeleteText => IsShared ? Texts.DeleteJournalWarningShared : Texts.DeleteJournalWarningUnshared;

    public bool HasComments => Entry.CommentCount > 0;
    
    [RelayCommand]
    private void OpenContextMenu()
    {
        ContextMenuPopup!.IsOpen = true;
    }

    [RelayCommand]
    private async Task OpenShareAsync()
    {
        ContextMenuPopup!.IsOpen = false;
        
        // Any result that is not an ObjectId array becomes null, and a null or empty result shares
        // nothing.
        var providerIds = await _popupManager.OpenAsync<ShareJournalEntryPopupViewModel>(vm => vm.Initialize()) as ObjectId[];

        if (providerIds != null && providerIds.Length > 0)
        {
            if (await AreMediaFilesReady())
            {
                // One timestamp serves both the share call and the local SharedOn value, so they
                // match.
                var sharedOn = _timeProvider.GetUtcNow().DateTime;
                var providerIdArray = providerIds.ToArray();
                if (await _journalState.ShareJournalAsync(Entry, providerIdArray, sharedOn))
                {
                    // Local shared state is set only when the share call reports success; the sync
                    // below runs either way.
                    Entry.SharedWith = SequenceEquatableImmutableList.Create(providerIdArray);
                    Entry.SharedOn = sharedOn;
                }

                await _journalState.SyncJournalsAsync();
            }
            else
            {
                _toastService.Show(Texts.SharePendingUploadsError, null, null, "\uE131");
            }
        }
    }

    [RelayCommand]
    private async Task OpenDeleteAsync()
    {
        ContextMenuPopup!.IsOpen = false;

        var confirmResult = await _popupManager.OpenAsync<ConfirmPopupViewModel>(vm => vm.Initialize(Texts.DeleteJournalEntry, JournalDeleteText, Texts.Delete));
        if(confirmResult is true)
        {
            await DeleteAsync();
        }
    }

    private async Task DeleteAsync()
    {
        try
        {
            // An entry with an empty Id is not sent for deletion.
            if (Entry.Id != ObjectId.Empty)
            {
                await _journalState.DeleteJournalAsync(Entry);
            }
        }
        catch (Exception exc)
        {
            _sentryHub.CaptureException(exc);
        }
        finally
        {
            // Runs after success or failure alike, so the share option is re-read after every
            // delete attempt.
            OnPropertyChanged(nameof(DisplayShareOption));
        }
    }

    [RelayCommand(CanExecute = nameof(CanExecuteTap))]
    private async Task JournalEntryTapAsync(object item)
    {
        // Navigation uses the id of the item passed as the parameter, not of this instance.
        if (item is JournalEntryItemViewModel journal)
        {
            var intent = new LoadEntryIntent(journal.Entry.Id);
            await _navigationService.GoToAsync(Navigation
                .Relative().Push<JournalEntryPageModel>()
                .WithIntent(intent));
        }
    }

    /// <summary>
    /// For callers to use when associated providers change, since DisplayShareOption reads them but
    /// does not observe them.
    /// </summary>
    public void NotifyProvidersChanged()
    {
        OnPropertyChanged(nameof(DisplayShareOption));
    }

    private async Task<bool> AreMediaFilesReady()
    {
        // Readiness is checked on the stored copy of the entry; a missing copy or one without file
        // urls counts as ready.
        var journal = await _journalState.GetJournalAsync(Entry.Id);
        if (journal == null)
        {
            // be permissive if not found
            return true;
        }

        if (journal is not {FileUrls.Count: > 0})
        {
            // no files to process
            return true;
        }

        foreach (var file in journal.FileUrls)
        {
            // With a local media record, its IsUploading flag decides; without one, a file blocks
            // only if its Url is null. Example: record with IsUploading false and Url null gives
            // ready; no record and Url null gives not ready.
            if((await _mediaManagerService.GetLocalMediaAsync(file.Id).ConfigureAwait(false))?.IsUploading ?? file.Url == null)
            {
                return false;
            }

        }
        return true;
    }
}
