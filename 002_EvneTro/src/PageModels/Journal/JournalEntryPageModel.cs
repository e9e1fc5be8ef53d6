/*
 * Backs the journal entry page. When the page appears it loads a stored entry or starts a new one
 * from a lesson or a template, then keeps the title, body, media, check-in answers and comments as
 * bindable state. Each of the three appearing handlers fills _loadedEntry and calls BuildEntry
 * before clearing IsLoading, and the save, delete and share commands depend on that flag. Every
 * save goes through TrySaveAsync, which creates an entry while JournalId is empty and otherwise
 * updates _loadedEntry in place; sharing and leaving the page both save first. The constructor
 * registers messenger handlers for media deletion, gallery requests, check-in option changes and
 * comment updates, and Dispose removes them. Many members raise CanExecuteShare and CanExecuteSave
 * by hand, because those values read MediaFiles and check-in options, which have no generated
 * notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.Immutable;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models;
using IxtaTra.Client.Models.Journal;
using IxtaTra.Client.Models.User;
using EvneTro.Constants;
using EvneTro.Core.Extensions;
using EvneTro.Extensions;
using EvneTro.I18n;
using EvneTro.Messages;
using EvneTro.Messages.Journal;
using EvneTro.Models;
using EvneTro.Models.Journal;
using EvneTro.Popups;
using EvneTro.Services;
using EvneTro.States;
using EvneTro.ViewModels;
using EvneTro.ViewModels.Notifications;
using DevExpress.Maui.Core.Internal;
using MongoDB.Bson;
using Nalu;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace EvneTro.PageModels.Journal;

public sealed partial class JournalEntryPageModel : ObservableObject, ILeavingGuard, IAppearingAware<LoadEntryIntent>, IAppearingAware<NewEntryFromLessonIntent>,
    IAppearingAware<NewEntryFromTemplateIntent>, IRecipient<MediaManagerDeleteMessage>, IRecipient<MediaManagerShowGalleryMessage>, IRecipient<CheckinOptionChangedMessage>,
    IRecipient<CommentsUpdatedMessage>, IDisposable, IMediaGalleryConfiguration
{
    private readonly IJournalService _journalService;
    private readonly TimeProvider _timeProvider;
    private readonly IMediaManagerService _mediaManagerService;
    private readonly IEncodingService _encodingService;
    private readonly INavigationService _navigationService;
    private readonly IPermissionsService _permissionsService;
    private readonly IMessenger _messenger;
    private readonly INotificationState _notificationState;
    private readonly IPopupManager _popupManager;
    private readonly IAuthenticationService _authService;
    private readonly IToastService _toastService;
    private readonly Sentry.IHub _sentryHub;
    private readonly Microsoft.Maui.Dispatching.IDispatcher _dispatcher;
    private readonly IJournalState _journalState;
    /// <summary>
    /// Time the page model was built, in UTC. Saves store it as VisitedAt, and CanLeaveAsync passes
    /// it to VisitJournalAsync.
    /// </summary>
    private readonly DateTime _openTime;
    /// <summary>
    /// Associated providers the loaded entry is shared with. LoadCommentsAsync refreshes it and
    /// uses it to resolve comment authors.
    /// </summary>
    private List<UserInfo> _providers = [];
    
    /// <summary>
    /// Entry being edited. It is null until an appearing handler runs, new entries get an empty
    /// entry, and CreateJournalEntry replaces it with the entry it stores.
    /// </summary>
    private JournalEntry? _loadedEntry;
    /// <summary>
    /// Avatar color for each comment owner id. LoadCommentsAsync fills it, and AddCommentAsync adds
    /// the current user, so the indexer lookups in both find their key.
    /// </summary>
    private Dictionary<ObjectId, Color> _avatarColors = [];

    /// <summary>
    /// Starts true, so saving, deleting and sharing stay disabled until an appearing handler clears
    /// it on its success or load-failure path.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanExecuteShare), nameof(CanExecuteSave), nameof(CanExecuteDelete))]
    [NotifyCanExecuteChangedFor(nameof(OpenDeleteCommand), nameof(SaveJournalCommand))]
    private bool _isLoading = true;

    [ObservableProperty]
    private string? _rootLessonTitle;

    /// <summary>
    /// Empty until the entry is stored. TrySaveAsync, GetTitle, GetCanExecuteSave and
    /// OpenDeleteAsync use the empty value to tell a new entry from a saved one.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(OpenShareCommand), nameof(SaveJournalCommand))]
    private ObjectId _journalId = ObjectId.Empty;

    /// <summary>
    /// Header date. For a loaded entry it holds the entry's UpdatedAt, not its creation time, and
    /// UpdateJournalEntry moves it to each save time.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DateAndSharedStatus))]
    private DateTime _createdAt;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveJournalCommand))]
    [NotifyPropertyChangedFor(nameof(CanExecuteSave))]
    private string _title = string.Empty;

    /// <summary>
    /// A shared entry is read-only in the UI. Through the properties notified below, this flag
    /// turns off saving, sharing, media choice and media deletion.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayMediaOptions))]
    [NotifyPropertyChangedFor(nameof(DateAndSharedStatus))]
    [NotifyPropertyChangedFor(nameof(CanExecuteShare))]
    [NotifyPropertyChangedFor(nameof(CanExecuteSave))]
    [NotifyPropertyChangedFor(nameof(Title))]
    [NotifyPropertyChangedFor(nameof(IsMediaDeleteEnabled))]
    [NotifyPropertyChangedFor(nameof(CanChooseMedia))]
    [NotifyCanExecuteChangedFor(nameof(OpenShareCommand), nameof(SaveJournalCommand))]
    private bool _isShared;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EditorPlaceholderText))]
    [NotifyPropertyChangedFor(nameof(DisplayMediaOptions))]
    private JournalTemplate? _journalTemplate;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(OpenShareCommand), nameof(SaveJournalCommand))]
    [NotifyPropertyChangedFor(nameof(CanExecuteShare))]
    [NotifyPropertyChangedFor(nameof(CanExecuteSave))]
    private string _body = string.Empty;

    /// <summary>
    /// Title generated when the page opened from a template. CanLeaveAsync hands it to CanAutoSave.
    /// </summary>
    private string? _originalTemplateTitle;

    [ObservableProperty]
    private TemplateFeedback? _templateFeedback;

    [ObservableProperty]
    private string? _suggestionTemplateDescription;

    /// <summary>
    /// One item per check-in prompt. SetTemplateFeedback reads its selected options back into the
    /// prompt responses at save time.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<CheckinItemViewModel> _checkinItems = [];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ToggleMediaText))]
    private bool _isMediaVisible;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AddCommentCommand))]
    [NotifyPropertyChangedFor(nameof(CanExecuteAddComment))]
    private string _newCommentText = string.Empty;

    [ObservableProperty]
    private string _dateAndSharedStatus = string.Empty;

    [ObservableProperty]
    private bool _isLoadingComments;

    /// <summary>
    /// True while a pick or capture is running, which keeps CanChooseMedia false so a second one
    /// cannot start.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanChooseMedia))]
    private bool _isChoosingMedia;
    
    /// <summary>
    /// Media shown in the entry; its ids become Content.Files on save. Changing its items raises no
    /// PropertyChanged for MediaFiles, so callers raise it themselves, which also triggers the
    /// scroll request in OnPropertyChanged.
    /// </summary>
    public SynchronizedObservableCollection<MediaViewModel> MediaFiles { get; } = [];

    public ObservableCollection<CommentItemViewModel> Comments { get; } = [];

    /// <summary>
    /// Set by each appearing handler and switched to Saved once CreateJournalEntry has stored a new
    /// entry.
    /// </summary>
    public JournalEntrySaveStatus EntrySaveStatus { get; set; }
    
    public bool IsCheckinTemplate => JournalTemplate?.Type == TemplateType.Checkin;
    
    /// <summary>
    /// Empty journal entries are not valid, and thus can't be saved.
    /// </summary>
    public bool IsValid => _loadedEntry is not null && _loadedEntry.Id != ObjectId.Empty
        || !string.IsNullOrWhiteSpace(Title) 
        || !string.IsNullOrWhiteSpace(Body) 
        || !MediaFiles.IsEmpty 
        || CheckinItems
            .SelectMany(o => o.Options ?? [])
            .Any(o => o.IsSelected);
    
    /// <summary>
    /// Check-in entries use the editor only for extra notes, so they get a different placeholder.
    /// </summary>
    public string EditorPlaceholderText => JournalTemplate?.Type != TemplateType.Checkin ? Texts.NewJournalEntryPlaceholder : Texts.AdditionalNotesPlaceholder;

    public string ToggleMediaText => !IsMediaVisible ? Texts.Show : Texts.Hide;

    /// <summary>
    /// Media can be added only to unshared entries that are not check-ins.
    /// </summary>
    public bool DisplayMediaOptions => !IsShared && JournalTemplate?.Type != TemplateType.Checkin;

    /// <summary>
    /// Stores the services, records the open time and registers this instance for four message
    /// types. Dispose undoes the registrations.
    /// </summary>
    public JournalEntryPageModel(IJournalService journalService, TimeProvider timeProvider, IMediaManagerService mediaManagerService, IEncodingService encodingService,
        INavigationService navigationService, IPermissionsService permissionsService, IAuthenticationService authService, IToastService toastService, IMessenger messenger,
        INotificationState notificationState, IPopupManager popupManager, Sentry.IHub sentryHub, Microsoft.Maui.Dispatching.IDispatcher dispatcher, IJournalState journalState)
    {
        _journalService = journalService;
        _timeProvider = timeProvider;
        _mediaManagerService = mediaManagerService;
        _encodingService = encodingService;
        _navigationService = navigationService;
        _permissionsService = permissionsService;
        _authService = authService;
        _toastService = toastService;
        _messenger = messenger;
        _notificationState = notificationState;
        _popupManager = popupManager;
        _sentryHub = sentryHub;
        _dispatcher = dispatcher;
        _journalState = journalState;
        _openTime = _timeProvider.GetUtcNow().DateTime;

        _messenger.Register<MediaManagerDeleteMessage>(this);
        _messenger.Register<MediaManagerShowGalleryMessage>(this);
        _messenger.Register<CheckinOptionChangedMessage>(this);
        _messenger.Register<CommentsUpdatedMessage>(this);
    }

    [RelayCommand]
    public void ToggleMedia()
    {
        IsMediaVisible = !IsMediaVisible;
    }

    /// <summary>
    /// Recomputed on every read. Fields it depends on notify it through their attributes; media and
    /// check-in changes notify it by hand.
    /// </summary>
    public bool CanExecuteSave => GetCanExecuteSave();

    /// <summary>
    /// Unlike saving, a title alone does not allow sharing. The entry must be unshared, loaded and
    /// the user must have providers, plus a non-blank body, a media file or a selected check-in
    /// option. Example: title "Walk" with an empty body and no media gives false.
    /// </summary>
    public bool CanExecuteShare => !IsShared && !IsLoading && HasAssociatedProviders
        && (!string.IsNullOrWhiteSpace(Body)
            || MediaFiles.Count > 0
            || CheckinItems.SelectMany(ch => ch.Options ?? []).Any(o => o.IsSelected));
    
    /// <summary>
    /// Media choice stays off for shared entries and while a pick or capture is running.
    /// </summary>
    public bool CanChooseMedia => !IsShared && !IsChoosingMedia;

    [RelayCommand]
    async Task PickMediaAsync()
    {
        // Disables the media buttons for the whole pick, permission prompt included. The flag is
        // cleared at the end whether or not anything was picked.
        IsChoosingMedia = true;

        if (await _permissionsService.EnsureMediaPermissionsAsync())
        {

            _sentryHub.AddBreadcrumb("PickMedia", "debug");
            var result = await _mediaManagerService.PickMediaAsync(allowMultiple: true, typesFilter: MediaTypeFilter.Image | MediaTypeFilter.Video);

            if (result.Count > 0)
            {
                // Picked files are shown before encoding starts. The explicit MediaFiles
                // notification scrolls the list to its last item.
                MediaFiles.InsertRange(MediaFiles.Count, result);
                OnPropertyChanged(nameof(MediaFiles));
                IsMediaVisible = true;

                // Encodes every picked file at once. Task.WhenAll keeps results in input order, so
                // the index pairs each result with its source. With three picks where only the
                // second fails, only the second view model is removed.
                var encodingResults = (await Task.WhenAll(result.Select(mediaViewModel => _encodingService.TryEncodeMediaAsync(_toastService, _sentryHub, mediaViewModel))))
                    .Select((encodingResult, index) => (encodingResult, media: result[index]));
            
                foreach (var encodingResult in encodingResults.Where(t => t.encodingResult == EncodingResult.Failed))
                {
                    MediaFiles.Remove(encodingResult.media);
                }
            
                // Scans the whole collection, not just the new picks, so any file not yet stored
                // and not uploading remotely gets a local record named after the current Title.
                foreach (var mediaViewModel in MediaFiles)
                {
                    if (mediaViewModel is { IsStored: false, IsUploadingRemotely: false })
                    {
                        await _mediaManagerService.CreateLocalMediaAsync(mediaViewModel, Title);
                    }
                }
                
                // Hides the media strip again if every file failed to encode.
                IsMediaVisible = MediaFiles.Count > 0;
            }
        }
    
        // CanExecuteShare and CanExecuteSave read MediaFiles, which has no generated notification,
        // so both values and their commands are refreshed here.
        OnPropertyChanged(nameof(CanExecuteShare));
        OpenShareCommand.NotifyCanExecuteChanged();
        OnPropertyChanged(nameof(CanExecuteSave));
        SaveJournalCommand.NotifyCanExecuteChanged();
        
        IsChoosingMedia = false;
    }
    
    [RelayCommand]
    async Task Capture(string isRecording)
    {
        IsChoosingMedia = true;
        
        // The command parameter is a string. bool.TryParse maps "true" to a video and "false" to a
        // photo, and any other text skips capture entirely.
        if (bool.TryParse(isRecording, out var isVideo) && await _permissionsService.EnsureCameraPermissionsAsync())
        {
            _sentryHub.AddBreadcrumb("Capture" + (isVideo ? "Video" : "Photo"), "debug");
            var media = await _mediaManagerService.CaptureAsync(isVideo);
            
            // A null result or missing asset identifier is treated as no capture, and nothing is
            // added.
            if (media?.AssetIdentifier != null)
            {
                MediaFiles.Insert(MediaFiles.Count, media);
                OnPropertyChanged(nameof(MediaFiles));
                IsMediaVisible = true;
            
                // A failed encode removes the capture again. Otherwise pending files get local
                // records, as in PickMediaAsync.
                if (await _encodingService.TryEncodeMediaAsync(_toastService, _sentryHub, media) == EncodingResult.Failed)
                {
                    MediaFiles.Remove(media);
                }
                else
                {
                    foreach (var mediaViewModel in MediaFiles)
                    {
                        if (mediaViewModel is { IsStored: false, IsUploadingRemotely: false })
                        {
                            await _mediaManagerService.CreateLocalMediaAsync(mediaViewModel, Title);
                        }
                    }
                }
                
                IsMediaVisible = MediaFiles.Count > 0;
                OnPropertyChanged(nameof(ToggleMediaText));
            }
        }
    
        OnPropertyChanged(nameof(CanExecuteShare));
        OpenShareCommand.NotifyCanExecuteChanged();
        OnPropertyChanged(nameof(CanExecuteSave));
        SaveJournalCommand.NotifyCanExecuteChanged();

        IsChoosingMedia = false;
    }

    /// <summary>
    /// Saves first so that the shared entry exists in storage, then asks which providers to share
    /// it with.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanExecuteShare))]
    public async Task OpenShareAsync()
    {
        if (_loadedEntry == null)
        {
            return;
        }
        
        // Sharing waits for encoding and uploads. While any file is still busy the user gets a
        // toast and nothing is saved.
        if (MediaFiles.Any(m => m.IsEncoding || m.IsUploading))
        {
            _toastService.Show(Texts.SharePendingUploadsError);
            return;
        }
        
        var saved = await TrySaveAsync();
            
        if (saved)
        {
            // Acts only when the popup returns a non-empty ObjectId array; cancelling or picking
            // nobody leaves the entry unshared.
            var result = await _popupManager.OpenAsync<ShareJournalEntryPopupViewModel>(vm => vm.Initialize());

            if (result is ObjectId[] { Length: > 0 } providerIds)
            {
                var sharedOn = _timeProvider.GetUtcNow().DateTime;
                var sharedWith = providerIds.ToArray();
                // On success the in-memory entry copies the share, so IsShared, the header text
                // and the read-only state update without a reload.
                if (await _journalState.ShareJournalAsync(_loadedEntry, sharedWith, sharedOn))
                {
                    _loadedEntry.SharedWith = [.. providerIds];
                    _loadedEntry.SharedOn = sharedOn;
                    IsShared = true;
                    DateAndSharedStatus = GetSharedText();
                    OnPropertyChanged(nameof(Title));
                }
                else
                {
                    // If the share call fails, the local journals are synced again.
                    await _journalState.SyncJournalsAsync();
                }
            }
        }

        // Refreshes the provider flag for bindings after any share attempt, including a failed
        // save.
        OnPropertyChanged(nameof(HasAssociatedProviders));
    }

    [RelayCommand(CanExecute = nameof(CanExecuteDelete))]
    public async Task OpenDeleteAsync()
    {
        // A stored entry needs confirmation first; the popup result is true only when the user
        // confirmed.
        if (JournalId != ObjectId.Empty)
        {
            var result = await _popupManager.OpenAsync<ConfirmPopupViewModel>(
                [ExcludeFromCodeCoverage(Justification = "Can't mock another mock lambda")] (vm) => vm.Initialize(Texts.DeleteJournalEntry, JournalDeleteText, Texts.Delete));

            if (result is true)
            {
                await DeleteEntryAsync();
            }
        }
        else
        {
            // Unsaved entry. Nothing else to do.
            await _navigationService.GoToAsync(Navigation.Relative(NavigationBehavior.IgnoreGuards).Pop());
        }
    }

    /// <summary>
    /// Deletes through the journal state, then pops the page with guards ignored so CanLeaveAsync
    /// does not try to save the entry. If deletion throws, Sentry gets the error, navigation is
    /// skipped and the page stays open.
    /// </summary>
    private async Task DeleteEntryAsync()
    {
        try
        {
            if (_loadedEntry is not null)
            {
                await _journalState.DeleteJournalAsync(_loadedEntry);
            }

            await _navigationService.GoToAsync(Navigation.Relative(NavigationBehavior.IgnoreGuards).Pop());
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
        }
    }

    public bool HasAssociatedProviders => _authService.AssociatedProviders.Count > 0;

    public bool CanExecuteDelete => !IsLoading;

    /// <summary>
    /// Builds the comment with a new id and the same time for CreatedAt and UpdatedAt. Only a
    /// successful save adds it to Comments, updates the count and clears the input.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanExecuteAddComment))]
    public async Task AddCommentAsync()
    {
        try
        {
            var now = _timeProvider.GetUtcNow().DateTime;
            var comment = new Comment
            {
                Id = ObjectId.GenerateNewId(),
                JournalId = JournalId,
                OwnerId = ObjectId.Parse(_authService.CurrentUser!.Id),
                CreatedAt = now,
                UpdatedAt = now,
                Body = NewCommentText
            };

            if (await _journalState.SaveJournalCommentAsync(comment, _loadedEntry!))
            {
                // TryAdd keeps any existing color and makes sure the indexer below finds a key.
                _avatarColors.TryAdd(comment.OwnerId, Palette.PrimaryMainColor);
                Comments.Add(new CommentItemViewModel(comment, _authService.CurrentUser ?? throw new InvalidOperationException(),
                    _avatarColors[comment.OwnerId], comment.OwnerId));
                OnPropertyChanged(nameof(Comments));
                OnPropertyChanged(nameof(CommentCountText));
                NewCommentText = string.Empty;
            }
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
        }
    }
    
    [RelayCommand]
    public async Task OpenDeleteCommentAsync(CommentItemViewModel commentItem)
    {
        var result = await _popupManager.OpenAsync<ConfirmPopupViewModel>(vm =>
            vm.Initialize(Texts.DeleteComment, Texts.DeletedCommentText, Texts.Delete));
            
        if (result is true)
        {
            await DeleteCommentAsync(commentItem);
        }
    }
    
    /// <summary>
    /// Deletion is soft. DeletedAt is stamped on the comment, and the item stays in Comments, where
    /// a refresh of all its properties updates its view.
    /// </summary>
    private async Task DeleteCommentAsync(CommentItemViewModel? inMemoryComment)
    {
        try
        {
            if (inMemoryComment is not null && _loadedEntry != null)
            {
                inMemoryComment.Comment.DeletedAt = _timeProvider.GetUtcNow().DateTime;
            
                if (await _journalState.DeleteJournalCommentAsync(inMemoryComment.Comment, _loadedEntry))
                {
                    inMemoryComment.NotifyAllPropertiesChanged();
                    OnPropertyChanged(nameof(CommentCountText));
                }
            }
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
        }
    }

    public bool CanExecuteAddComment => !string.IsNullOrWhiteSpace(NewCommentText);

    /// <summary>
    /// Counts only comments whose IsDeleted is false. Four comments with one deleted give the
    /// Comments label followed by "(3)".
    /// </summary>
    public string CommentCountText => $"{Texts.Comments} ({Comments.Count(c => c.IsDeleted is false)})";

    /// <summary>
    /// Shared entries get a different warning text before deletion.
    /// </summary>
    public string JournalDeleteText => !IsShared ? Texts.DeleteJournalWarningUnshared : Texts.DeleteJournalWarningShared;

    public bool IsMediaDeleteEnabled => !IsShared;

    [RelayCommand(CanExecute = nameof(CanExecuteSave))]
    async Task SaveJournalAsync()
    {
        // TrySaveAsync returns false both for an invalid entry and for a failed save, and either
        // case shows the generic error.
        if (!await TrySaveAsync())
        {
            _toastService.Show(Texts.GenericErrorMessage);
            return;
        }
        
        DateAndSharedStatus = GetSharedText();
        // Raising PropertyChanged with an empty name tells bindings that every property changed,
        // which covers all state the save may have touched.
        NotifyAllPropertiesChanged();

        _toastService.Show(Texts.JournalEntrySaved, null, null, string.Empty);
    }

    /// <summary>
    /// Handles opening an existing entry or an empty-template entry. It resolves the template,
    /// fills the fields, rebuilds check-in answers, loads comments for shared entries, and then
    /// enables the commands.
    /// </summary>
    public async ValueTask OnAppearingAsync(LoadEntryIntent intent)
    {
        EntrySaveStatus = intent.GetJournalEntryType();

        // Only saved entries are read from storage. If that fails, the user gets a toast and the
        // page is popped through the dispatcher.
        if (EntrySaveStatus == JournalEntrySaveStatus.Saved && !await LoadJournalEntryAsync(intent))
        {
            IsLoading = false;
            _toastService.Show(Texts.CouldNotLoadJournalEntry);
            _dispatcher.Dispatch(() => _navigationService.GoToAsync(Navigation.Relative().Pop()));
            return;
        }

        if (EntrySaveStatus == JournalEntrySaveStatus.EmptyTemplate)
        {
            _loadedEntry = JournalEntry.GetEmptyEntry();
        }
        
        // Looks the template up among active suggestion templates first, then check-in templates,
        // by the stored feedback's template id. With no feedback or no match, JournalTemplate
        // stays null.
        JournalTemplate = _journalState.ActiveSuggestionsTemplates.FirstOrDefault(t => t.Id == _loadedEntry?.TemplateFeedback?.TemplateId) ??
                          _journalState.CheckInTemplates.FirstOrDefault(t => t.Id == _loadedEntry?.TemplateFeedback?.TemplateId);
        
        // BuildEntry runs after the template is set, so for a stored entry it creates a new
        // TemplateFeedback with empty responses. LoadTemplate reads the stored feedback to mark
        // the selected options.
        BuildEntry();
        LoadTemplate(JournalTemplate, _loadedEntry?.TemplateFeedback);
        
        DateAndSharedStatus = GetSharedText();

        // Comments exist only for shared entries, so unshared ones skip the request.
        if (_loadedEntry?.SharedWith?.Count > 0)
        {
            await LoadCommentsAsync();
        }
        
        IsLoading = false;

        OnPropertyChanged(nameof(CanExecuteShare));
        OpenShareCommand.NotifyCanExecuteChanged();
        OnPropertyChanged(nameof(CanExecuteSave));
        SaveJournalCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Returns false when the journal state has no entry for the id. For each file it prefers the
    /// local media record; otherwise it builds a view model from the stored URL and marks it as
    /// still uploading remotely when that URL is null.
    /// </summary>
    private async Task<bool> LoadJournalEntryAsync(LoadEntryIntent intent)
    {
        var journal = await _journalState.GetJournalAsync(intent.JournalEntryId);

        if (journal is null)
        {
            return false;
        }

        // The list pattern matches only when FileUrls holds at least one element.
        if (journal.FileUrls is [_, ..])
        {
            foreach (var file in journal.FileUrls)
            {
                var media = await _mediaManagerService.GetLocalMediaAsync(file.Id).ConfigureAwait(false);

                if (media != null)
                {
                    MediaFiles.Add(media);
                    continue;
                }

                // An unknown file type falls back to MediaType.Unknown. IsStored is true because
                // the file is already part of the saved entry.
                MediaFiles.Add(new MediaViewModel
                {
                    Id = file.Id,
                    Uri = file.Url,
                    Type = file.Type switch
                    {
                        CareFileType.Image => MediaType.Image,
                        CareFileType.Video => MediaType.Video,
                        _ => MediaType.Unknown
                    },
                    IsUploadingRemotely = file.Url == null,
                    IsStored = true
                });
            }

            IsMediaVisible = true;
            OnPropertyChanged(nameof(MediaFiles));
        }

        // Set only after the media list is built, so a missing journal leaves _loadedEntry
        // untouched.
        _loadedEntry = journal;
        return true;
    }

    /// <summary>
    /// Starts an unsaved entry whose title is the lesson title. Errors are reported, shown as a
    /// toast, and close the page.
    /// </summary>
    public ValueTask OnAppearingAsync(NewEntryFromLessonIntent intent)
    {
        try
        {
            EntrySaveStatus = JournalEntrySaveStatus.LessonTemplate;
            _loadedEntry = JournalEntry.GetEmptyEntry();
            BuildEntry();
            RootLessonTitle = intent.LessonTitle;
            Title = RootLessonTitle;
            DateAndSharedStatus = GetSharedText();

            IsLoading = false;
        }
        catch (Exception ex)
        {
            IsLoading = false;
            _sentryHub.CaptureException(ex);
            // A missing internet connection gets its own message; every other failure shows the
            // generic error.
            _toastService.Show(ex is ApiException { ErrorType: ApiErrorType.NoInternetConnection }
                ? Texts.NoInternetConnection
                : Texts.GenericErrorMessage);
            _dispatcher.Dispatch(() => _navigationService.GoToAsync(Navigation.Relative().Pop()));
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Starts an unsaved entry from a suggestion or check-in template. It creates a
    /// TemplateFeedback with the template id and type, and for check-ins builds one item per
    /// prompt.
    /// </summary>
    public ValueTask OnAppearingAsync(NewEntryFromTemplateIntent intent)
    {
        try
        {
            EntrySaveStatus = intent.GetJournalEntryType();
            _loadedEntry = JournalEntry.GetEmptyEntry();
            BuildEntry();
            JournalTemplate = intent.JournalTemplate;
            DateAndSharedStatus = GetSharedText();
            // On a new page model Title is still empty, so GetTitle returns the suggestion
            // template's title or a check-in or draft label stamped with the entry's time.
            Title = GetTitle();
            _originalTemplateTitle = Title;
            TemplateFeedback = new TemplateFeedback
            {
                TemplateId = intent.JournalTemplate.Id,
                PromptResponses = SequenceEquatableImmutableList.Create<PromptResponse>()
            };
            
            if (intent.JournalTemplate.Type == TemplateType.Suggestion)
            {
                SuggestionTemplateDescription = intent.JournalTemplate.Description;
                TemplateFeedback.TemplateType = TemplateType.Suggestion;
            }
            else
            {
                TemplateFeedback.TemplateType = TemplateType.Checkin;
                // Adds one empty PromptResponse per prompt, keeping PromptResponses index-aligned
                // with CheckinPrompts as LoadTemplate later expects.
                foreach (var checkinPrompt in intent.JournalTemplate.CheckinPrompts)
                {
                    CheckinItems.Add(new CheckinItemViewModel(_messenger)
                    {
                        Prompt = checkinPrompt.Prompt,
                        Options = checkinPrompt.Options?.Select(c => new CheckinOptionViewModel
                        {
                            Text = c,
                            IsSelected = false
                        }).ToObservableCollection(),
                        SelectionMode = checkinPrompt.SelectionMode
                    });
                    // The list is immutable, so Add returns a new list. That list is cast back to
                    // the concrete type and assigned back to the property.
                    TemplateFeedback.PromptResponses = (SequenceEquatableImmutableList<PromptResponse>)TemplateFeedback.PromptResponses.Add(new PromptResponse(SequenceEquatableImmutableList.Create<int>()));
                }
            }
            
            OnPropertyChanged(nameof(CanExecuteShare));
            OnPropertyChanged(nameof(Title));
            OpenShareCommand.NotifyCanExecuteChanged();
            OnPropertyChanged(nameof(CanExecuteSave));
            SaveJournalCommand.NotifyCanExecuteChanged();

            IsLoading = false;
        }
        catch (Exception ex)
        {
            IsLoading = false;
            _sentryHub.CaptureException(ex);
            _toastService.Show(ex is ApiException { ErrorType: ApiErrorType.NoInternetConnection }
                ? Texts.NoInternetConnection
                : Texts.GenericErrorMessage);
            _dispatcher.Dispatch(() => _navigationService.GoToAsync(Navigation.Relative().Pop()));
        }

        return ValueTask.CompletedTask;
    }
    
    /// <summary>
    /// Blocks leaving only while loading or while any file is encoding. Otherwise it saves when
    /// CanAutoSave allows it, records the visit only after a successful save, and always lets the
    /// page close, even if the save failed.
    /// </summary>
    public async ValueTask<bool> CanLeaveAsync()
    {
        if (IsLoading)
        {
            return false;
        }
        
        if (MediaFiles.Any(mf => mf.IsEncoding))
        {
            _toastService.Show(Texts.MediaEncodingInProgress);
            return false;
        }

        var save = this.CanAutoSave(_originalTemplateTitle);
        
        if (save)
        {
            save = await TrySaveAsync();
        }
        
        if (save)
        {
            await _journalState.VisitJournalAsync(JournalId, _openTime).ConfigureAwait(false);
        }

        return true;
    }

    /// <summary>
    /// Cancels encoding before removing the file. Only a Uri that names an existing local file is
    /// deleted from disk and from the local media store; other files are just dropped from the
    /// list.
    /// </summary>
    public void Receive(MediaManagerDeleteMessage message)
    {
        if (message.Value is {} file)
        {
            file.CancelEncoding();

            if (file is { Uri: var uri } && File.Exists(uri))
            {
                File.Delete(uri);
                _mediaManagerService.RemoveLocalMediaAsync(file.Id, Title);
            }
            
            MediaFiles.Remove(file);
            OnPropertyChanged(nameof(MediaFiles));
            OnPropertyChanged(nameof(ToggleMediaText));
            OnPropertyChanged(nameof(CanExecuteSave));
            SaveJournalCommand.NotifyCanExecuteChanged();
        }
    }

    [ExcludeFromCodeCoverage]
    public void Receive(CommentsUpdatedMessage message)
    {
        OnPropertyChanged(nameof(CommentCountText));
    }
    
    public void Receive(MediaManagerShowGalleryMessage message)
    {
        if (message.Value is { } model)
        {
            // Marks the tapped item as selected so the gallery can open on it, then pushes the
            // gallery with a copy of the list.
            MediaFiles.ForEach(mf => mf.IsSelected = mf.Id == model.Id);
            _navigationService.GoToAsync(Navigation.Relative()
                .Push<MediaGalleryPageModel>()
                .WithIntent(MediaFiles.ToList()));
            OnPropertyChanged(nameof(MediaFiles));
            OnPropertyChanged(nameof(ToggleMediaText));
        }
    }

    [ExcludeFromCodeCoverage]
    public void Receive(CheckinOptionChangedMessage message)
    {
        OnPropertyChanged(nameof(CanExecuteShare));
        OpenShareCommand.NotifyCanExecuteChanged();
        OnPropertyChanged(nameof(CanExecuteSave));
        SaveJournalCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Every PropertyChanged passes through here. A MediaFiles notification while items exist sends
    /// a scroll request for the last index, for example index 4 with five files, tagged with this
    /// class name.
    /// </summary>
    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        if (e.PropertyName == nameof(MediaFiles) && MediaFiles.Count > 0)
        {
            _messenger.Send<CollectionViewScrollToMessage, string>(new CollectionViewScrollToMessage(MediaFiles.Count - 1), nameof(JournalEntryPageModel));
        }
    }

    /// <summary>
    /// Does nothing without both a template and stored feedback. Suggestions only show their
    /// description; check-ins rebuild their items, marking an option selected when its index is
    /// among that prompt's SelectedValues.
    /// </summary>
    private void LoadTemplate(JournalTemplate? template, TemplateFeedback? feedback)
    {
        if (template == null || feedback == null)
        {
            return;
        }
        
        switch (template.Type)
        {
            case TemplateType.Suggestion:
                SuggestionTemplateDescription = template.Description;
                break;
            case TemplateType.Checkin:
                // Assumes that template and responses are at parity
                for (var i = 0; i < template.CheckinPrompts.Count; i++)
                {
                    var templatePrompt = template.CheckinPrompts[i];
                    var promptResponse = feedback.PromptResponses[i];
                    CheckinItems.Add(new CheckinItemViewModel(_messenger)
                    {
                        IsShared = IsShared,
                        Prompt = templatePrompt.Prompt,
                        Options = templatePrompt.Options?.Select((option, index) => new CheckinOptionViewModel
                        {
                            Text = option,
                            IsSelected = promptResponse.SelectedValues.Contains(index),
                        }).ToObservableCollection(),
                        SelectionMode = templatePrompt.SelectionMode
                    });
                }
                
                OnPropertyChanged(nameof(CanExecuteShare));
                OpenShareCommand.NotifyCanExecuteChanged();
                OnPropertyChanged(nameof(CanExecuteSave));
                SaveJournalCommand.NotifyCanExecuteChanged();
                break;
        }
    }

    /// <summary>
    /// A missing or unsaved entry only gets the current time as CreatedAt. A stored entry copies
    /// its id, update time, content and share state, and gets a new empty TemplateFeedback when a
    /// template is already set.
    /// </summary>
    private void BuildEntry()
    {
        if (_loadedEntry is null || _loadedEntry.Id == ObjectId.Empty)
        {
            CreatedAt = _timeProvider.GetUtcNow().DateTime;
            return;
        }

        JournalId = _loadedEntry.Id;
        CreatedAt = _loadedEntry.UpdatedAt;
        Title = _loadedEntry.Content.Title;
        Body = _loadedEntry.Content.Body ?? string.Empty;
        // A null or empty share list leaves the entry editable.
        IsShared = _loadedEntry.SharedWith?.Count > 0;

        if (JournalTemplate != null)
        {
            TemplateFeedback = new TemplateFeedback
            {
                TemplateId = JournalTemplate.Id,
                TemplateType = JournalTemplate.Type,
                PromptResponses = SequenceEquatableImmutableList.Create<PromptResponse>()
            };
        }
    }

    /// <summary>
    /// Loads the entry's comments oldest-updated first, assigns avatar colors, and flags those
    /// named by unread notifications. Any failure is reported to Sentry, and the loading flag is
    /// cleared in finally.
    /// </summary>
    private async Task LoadCommentsAsync()
    {
        try
        {
            IsLoadingComments = true;
            
            // Unread means a comment notification created at or after the entry's last visit. If
            // VisitedAt is null, the lifted comparison is false, so no comment counts as unread.
            var unreadCommentsIds = _notificationState.UnreadNotifications
                .OfType<NewJournalCommentNotificationViewModel>()
                .Where(n => n.CreatedAt >= _loadedEntry?.VisitedAt)
                .Select(n => n.JournalComment.Id)
                .ToHashSet();

            // Sorted by CreatedAt descending here and by UpdatedAt ascending below. OrderBy is
            // stable, so comments with equal UpdatedAt keep the newest-created one first.
            var comments = (await _journalService.GetCommentsAsync(JournalId))
                .OrderByDescending(c => c.CreatedAt)
                .ToList();
            
            _providers = GetSharedProviders();

            var currentUserId = ObjectId.Parse(_authService.CurrentUser!.Id);
            var providerIds = _providers.Select(p => ObjectId.Parse(p.Id)).ToList();
            _avatarColors = providerIds.MapToTargetList(Palette.CommentAvatarColors);
            // The current user's color is added only if the provider mapping left that id out.
            _avatarColors.TryAdd(currentUserId, Palette.PrimaryMainColor);
            
            Comments.Clear();
            foreach (var commentItem in comments.OrderBy(c => c.UpdatedAt))
            {
                // The author is the current user or one of the shared providers. Any other owner
                // throws, and the catch reports it.
                Comments.Add(new CommentItemViewModel(commentItem,
                    commentItem.OwnerId == currentUserId ? _authService.CurrentUser : _providers.FirstOrDefault(p => p.Id == commentItem.OwnerId.ToString()) ?? throw new InvalidOperationException(),
                    _avatarColors[commentItem.OwnerId],
                    currentUserId)
                {
                    Unread = unreadCommentsIds.Contains(commentItem.Id)
                });
            }
        
            OnPropertyChanged(nameof(Comments));
            OnPropertyChanged(nameof(CommentCountText));
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
        }
        finally
        {
            IsLoadingComments = false;
        }
    }

    /// <summary>
    /// Returns true only when IsValid holds and the create or update completed. Exceptions are
    /// reported to Sentry and not rethrown.
    /// </summary>
    private async Task<bool> TrySaveAsync()
    {
        var saved = false;
        try
        {
            // Because && binds before ||, any entry with a stored id counts as valid. An unsaved
            // entry needs a non-blank title or body, some media, or a selected check-in option.
            if (IsValid)
            {
                if (JournalId == ObjectId.Empty)
                {
                    await CreateJournalEntry();
                }
                else
                {
                    await UpdateJournalEntry();
                }

                saved = true;
            }
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
        }

        return saved;
    }

    private void SetTemplateFeedback()
    {
        if (JournalTemplate?.Type is TemplateType.Checkin)
        {
            // Only check-in answers live in CheckinItems; suggestion feedback is kept as it
            // stands.
            TemplateFeedback!.PromptResponses = CheckinItems.GetPromptResponses();
        }
    }

    /// <summary>
    /// Keeps a non-blank title. Otherwise it builds one from a timestamp: CreatedAt for unsaved
    /// entries, the loaded UpdatedAt when just displaying a stored one, and the current time when
    /// saving a stored one. Example: an unsaved check-in becomes the Checkin label followed by
    /// CreatedAt in local general format.
    /// </summary>
    private string GetTitle(bool isSaving = false)
    {
        if (!string.IsNullOrWhiteSpace(Title))
        {
            return Title;
        }

        var createdAt = _timeProvider.GetUtcNow().DateTime;
        if (JournalId == ObjectId.Empty)
        {
            createdAt = CreatedAt;
        }
        else if (!isSaving)
        {
            createdAt = _loadedEntry?.UpdatedAt ?? _timeProvider.GetUtcNow().DateTime;
        }

        var created = createdAt.ToLocalTime().ToGeneralString();
        // Suggestions take the template title with no date; check-ins and untemplated drafts get
        // their label plus the timestamp.
        return JournalTemplate switch
        {
            { Type: TemplateType.Suggestion } => JournalTemplate.Title,
            { Type: TemplateType.Checkin } => $"{Texts.Checkin} {created}",
            _ => $"{Texts.DraftJournal} {created}"
        };
    }

    private string GetSharedText()
    {
        // Uses the "g" format, the short date and time of the current culture, converted to local
        // time.
        var date = $"{CreatedAt.ToLocalTime():g} -";
        
        if (_loadedEntry?.SharedWith is { Count: > 0 })
        {
            var sharedWith = GetSharedProviders();
            // An entry shared only with ids that match no associated provider shows the plain
            // shared label without names.
            return sharedWith.Count <= 0 ? date + " " + Texts.Shared : $"{date} {Texts.SharedWith}: {string.Join(", ", sharedWith.Select(u => u.FullName))}";
        }

        return date + " " + Texts.Unshared;
    }

    private List<UserInfo> GetSharedProviders()
    {
        if (_loadedEntry?.SharedWith is null)
        {
            return [];
        }
        
        // Ids are compared as strings because providers carry string ids.
        var sharedWithIds = _loadedEntry.SharedWith.Select(targetId => targetId.ToString()).ToHashSet();
        return _authService.AssociatedProviders.Where(p => sharedWithIds.Contains(p.Id)).ToList();
    }
    
    /// <summary>
    /// Fills in check-in answers and the title, stores a new entry with a new id and CreatedAt as
    /// both creation and update time, then adopts it as the loaded entry so later saves update it.
    /// </summary>
    private async Task CreateJournalEntry()
    {
        SetTemplateFeedback();
        // Writes the backing field directly, so no Title notification is raised here.
        _title = GetTitle(true);
        var journalId = ObjectId.GenerateNewId();
        var journalEntry = new JournalEntry
        {
            Id = journalId,
            OwnerId = ObjectId.Parse(_authService.CurrentUser!.Id),
            CreatedAt = CreatedAt,
            UpdatedAt = CreatedAt,
            VisitedAt = _openTime,
            Content = new Content
            {
                Title = Title,
                Body = Body,
                UpdatedAt = CreatedAt,
                Files = MediaFiles.Select(f => f.Id).ToSequenceEquatableImmutableList()
            },
            TemplateFeedback = TemplateFeedback,
            EntryStatus = JournalEntryStatus.Complete
        };

        await _journalState.SaveJournalAsync(journalEntry);
        
        _loadedEntry = journalEntry;
        JournalId = _loadedEntry.Id;
        EntrySaveStatus = JournalEntrySaveStatus.Saved;
    }

    private async Task UpdateJournalEntry()
    {
        // Nothing is written when IsUpdateRequired reports no change to the loaded entry.
        if (_loadedEntry is null || !this.IsUpdateRequired(_loadedEntry))
        {
            return;
        }
        
        SetTemplateFeedback();
        _title = GetTitle(true);
        // The save time also becomes CreatedAt, so the header date follows the latest save.
        var updatedAt = CreatedAt = _timeProvider.GetUtcNow().DateTime;

        _loadedEntry.Content.Title = Title;
        _loadedEntry.Content.Body = Body;
        _loadedEntry.Content.UpdatedAt = updatedAt;
        _loadedEntry.Content.Files = MediaFiles.Select(file => file.Id).ToSequenceEquatableImmutableList();
        _loadedEntry.TemplateFeedback = TemplateFeedback;
        _loadedEntry.EntryStatus = JournalEntryStatus.Complete;
        _loadedEntry.UpdatedAt = updatedAt;
        _loadedEntry.VisitedAt = _openTime;
        
        await _journalState.SaveJournalAsync(_loadedEntry);
    }

    [ExcludeFromCodeCoverage]
    private void NotifyAllPropertiesChanged()
    {
        // Notify all properties changed
        OnPropertyChanged(string.Empty);
    }

    /// <summary>
    /// Shared or loading entries never save. Unsaved ones need some content; stored ones need
    /// IsUpdateRequired to report a change.
    /// </summary>
    private bool GetCanExecuteSave()
    {
        if (IsShared)
        {
            return false;
        }

        if (IsLoading)
        {
            return false;
        }
        
        if (JournalId == ObjectId.Empty)
        {
            return !string.IsNullOrWhiteSpace(Title) 
                   || !string.IsNullOrWhiteSpace(Body) 
                   || MediaFiles.Count > 0 
                   || (CheckinItems.SelectMany(ch => ch.Options ?? []).Any(o => o.IsSelected));
        }

        return this.IsUpdateRequired(_loadedEntry);
    } 

    /// <summary>
    /// Removes every messenger registration made in the constructor.
    /// </summary>
    public void Dispose()
    {
        _messenger.UnregisterAll(this);
    }
}
