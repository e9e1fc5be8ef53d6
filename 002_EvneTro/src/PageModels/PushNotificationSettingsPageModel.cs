/*
 * Page model for push-notification settings. On entering, it checks push permission and loads the
 * current user's two flags into SettingsViewModel, copying them into PrevSettingsViewModel as a
 * snapshot. Saving sends both flags and rolls back to the snapshot if the service returns false.
 * The constructor registers with the messenger, which lets the permission state be checked again
 * when the app returns to the foreground, and Dispose undoes that registration.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using IxtaTra.Client.Requests.UserProfile;
using EvneTro.Messages;
using EvneTro.Services;
using EvneTro.ViewModels.Notifications;
using Nalu;

namespace EvneTro.PageModels;

public sealed partial class PushNotificationSettingsPageModel : ObservableObject, IEnteringAware, IRecipient<ApplicationStateChangedMessage>, IDisposable
{
  private readonly IAuthenticationService _authenticationService;
  private readonly IUserService _userService;
  private readonly IPermissionsService _permissionsService;
  private readonly IMessenger _messenger;
  
  /// <summary>
  /// While true, CanSaveSettings is false, so SaveSettingsCommand cannot run during a load or a
  /// save.
  /// </summary>
  [ObservableProperty]
  [NotifyPropertyChangedFor(nameof(CanSaveSettings))]
  [NotifyCanExecuteChangedFor(nameof(SaveSettingsCommand))]
  private bool _isProcessing = false;

  [ObservableProperty]
  private bool _isPushAuthorized = false;
  
  /// <summary>
  /// Last confirmed values, kept as a separate object so that later edits to SettingsViewModel do
  /// not change it.
  /// </summary>
  public PushNotificationSettingsViewModel PrevSettingsViewModel = new();

  [ObservableProperty]
  private PushNotificationSettingsViewModel _settingsViewModel = new();

  public PushNotificationSettingsPageModel(IAuthenticationService authenticationService, IUserService userService, IPermissionsService permissionsService, IMessenger messenger)
  {
    _authenticationService = authenticationService;
    _userService = userService;
    _permissionsService = permissionsService;
    _messenger = messenger;
    _messenger.Register(this);
  }


  public bool CanSaveSettings => !IsProcessing;
  
  [RelayCommand(CanExecute = nameof(CanSaveSettings))]
  public async Task SaveSettingsAsync()
  {
    try
    {
      IsProcessing = true;
      bool response = await _userService.UpdatePushNotificationSettingsAsync(new UpdatePushNotificationSettingsRequest(SettingsViewModel.LessonAssignment, SettingsViewModel.JournalUpdates));
      // On a false response both flags revert to the snapshot, so the UI shows what the server
      // still holds.
      if (!response)
      {
        SettingsViewModel.LessonAssignment = PrevSettingsViewModel.LessonAssignment;
        SettingsViewModel.JournalUpdates = PrevSettingsViewModel.JournalUpdates;
      }
      // Rebuilt after both success and failure; after a failed save it just repeats the reverted
      // values.
      PrevSettingsViewModel = new PushNotificationSettingsViewModel
      {
        LessonAssignment = SettingsViewModel.LessonAssignment,
        JournalUpdates = SettingsViewModel.JournalUpdates
      };
    }
    finally
    {
      IsProcessing = false; 
    }
  }

  [RelayCommand]
  public void OpenSettings() => _permissionsService.OpenSettings();


  public async ValueTask OnEnteringAsync()
  {
    try
    {
      IsProcessing = true;
      IsPushAuthorized = await _permissionsService.EnsurePushNotificationPermissionsAsync();
      // When the user has no stored settings, the existing SettingsViewModel is kept and only
      // copied into the snapshot.
      if (_authenticationService.CurrentUser?.PushNotificationSettings.HasValue == true)
      {
        SettingsViewModel = new PushNotificationSettingsViewModel
        {
          LessonAssignment = _authenticationService.CurrentUser.PushNotificationSettings.Value.LessonAssignment,
          JournalUpdates = _authenticationService.CurrentUser.PushNotificationSettings.Value.JournalUpdates
        };
      }
      PrevSettingsViewModel = new PushNotificationSettingsViewModel
      {
        LessonAssignment = SettingsViewModel.LessonAssignment,
        JournalUpdates = SettingsViewModel.JournalUpdates
      };
    }
    finally
    {
      IsProcessing = false;
      SaveSettingsCommand.NotifyCanExecuteChanged();
    }
  }

  /// <summary>
  /// Only the background-to-foreground transition triggers a check, so a permission change made
  /// through OpenSettings shows up when the user comes back.
  /// </summary>
  public async void Receive(ApplicationStateChangedMessage message)
  {
    if (message.Value == ApplicationState.FromBackgroundToForeground)
    {
      IsPushAuthorized = await _permissionsService.EnsurePushNotificationPermissionsAsync();
    }
  }
  
  public void Dispose()
  {
    _messenger.UnregisterAll(this);
  }

}
