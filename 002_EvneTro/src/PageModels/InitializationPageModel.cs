/*
 * Runs app startup, login and logout, and picks the first page to show. Startup initializes tokens
 * and authentication and migrates the database, then starts the hosted services and tries to log
 * in. A login intent clears local journal data when a different user signs in, then tries to log
 * in as well. TryLoginAsync works through the stored login-state flags (onboarding, journal
 * templates, journal entries), saving the flags after each step, then initializes and syncs
 * journals and dispatches navigation; any failed step goes through the logout path. Onboarding is
 * awaited through a TaskCompletionSource that the parameterless OnAppearingAsync completes when
 * this page shows again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using IxtaTra.Client.Interfaces;
using EvneTro.Constants;
using EvneTro.Data;
using EvneTro.Data.DeferredInvocations;
using EvneTro.Data.Journal;
using EvneTro.Extensions;
using EvneTro.Messages;
using EvneTro.Models.UserProfile;
using EvneTro.PageModels.Login;
using EvneTro.PageModels.UserProfile;
using EvneTro.Services;
using EvneTro.States;
using Microsoft.Maui.Storage;
using MongoDB.Bson;
using Nalu;
using Sentry;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Dispatching;
using Cr.Mobile.Clinical.Services;

namespace EvneTro.PageModels;

public sealed partial class InitializationPageModel : ObservableObject,
    IAppearingAware<StartupIntent>,
    IAppearingAware<LogoutIntent>,
    IAppearingAware<LoginIntent>,
    IAppearingAware,
    IDisposable
{
    private readonly INavigationService _navigationService;
    private readonly ITokensService _tokensService;
    private readonly IDispatcher _dispatcher;
    private readonly INotificationState _notificationState;
    private readonly IAnalyticsService _analyticsService;
    private readonly IAuthenticationService _authenticationService;
    private readonly IAppDbContextMigrator _appDbContextMigrator;
    private readonly IHub _sentryHub;
    private readonly ILocalStorage _localStorage;
    private readonly IDownloadService _downloadService;
    private readonly IForegroundHostedServiceRunner _foregroundHostedServiceRunner;
    private readonly IToastService _toastService;
    private readonly IJournalState _journalState;
    private readonly IUnitOfWorkFactory<CareDbContext> _unitOfWorkFactory;
    private readonly IObservabilityService _observabilityService;
    private readonly INotificationService _notificationService;
    /// <summary>
    /// Passed to both journal downloads in EnsureLoginProcessCompleted; in this class it is only
    /// disposed, in Dispose.
    /// </summary>
    private readonly CancellationTokenSource _downloadCancellationTokenSource = new();

    /// <summary>
    /// Status text for the page, set to the logging-in or logging-out text.
    /// </summary>
    [ObservableProperty] private string _message;

    public InitializationPageModel(INavigationService navigationService,
        ITokensService tokensService,
        IDispatcher dispatcher,
        INotificationState notificationState,
        IAnalyticsService analyticsService,
        IAuthenticationService authService,
        IAppDbContextMigrator appDbContextMigrator,
        IHub sentryHub,
        ILocalStorage localStorage,
        IDownloadService downloadService,
        IForegroundHostedServiceRunner foregroundHostedServiceRunner,
        IToastService toastService,
        IJournalState journalState,
        IUnitOfWorkFactory<CareDbContext> unitOfWorkFactory,
        IObservabilityService observabilityService,
        INotificationService notificationService)
    {
        _navigationService = navigationService;
        _tokensService = tokensService;
        _dispatcher = dispatcher;
        _notificationState = notificationState;
        _analyticsService = analyticsService;
        _authenticationService = authService;
        _appDbContextMigrator = appDbContextMigrator;
        _sentryHub = sentryHub;
        _localStorage = localStorage;
        _downloadService = downloadService;
        _foregroundHostedServiceRunner = foregroundHostedServiceRunner;
        _toastService = toastService;
        _journalState = journalState;
        _unitOfWorkFactory = unitOfWorkFactory;
        _observabilityService = observabilityService;
        _notificationService = notificationService;
    }

    /// <summary>
    /// Non-null only while the onboarding flow is on screen; EnsureOnboardingCompleted awaits it
    /// and the parameterless OnAppearingAsync completes it.
    /// </summary>
    TaskCompletionSource _onboardingTaskCompletionSource;

    public async ValueTask OnAppearingAsync(StartupIntent intent)
    {
        await _tokensService.InitializeAsync();
        await _authenticationService.InitializeAsync();

        try
        {
            // With ConfigureAwait(false) the rest of startup may continue off the UI thread, which
            // is why page changes further on go through _dispatcher.
            await _appDbContextMigrator.MigrateAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // On a migration failure the exception is reported with the current user attached, and
            // startup stops here: no hosted services, no login and no navigation.
            _observabilityService.SetUser(_authenticationService.CurrentUser);
            _sentryHub.CaptureException(ex);

            return;
        }

        _foregroundHostedServiceRunner.Start();
        // Not awaited, so this method returns while login continues.
        TryLoginAsync();
    }

    public ValueTask OnAppearingAsync(LogoutIntent intent)
    {
        Message = I18n.Texts.LoggingOut;
        _authenticationService.Logout();
        _notificationState.Reset();
        _journalState.Reset();

        _analyticsService.SetUser(null);
        _observabilityService.SetUser(null);
        // Queued on the dispatcher, so NavigateToTargetPage runs after the resets above and
        // chooses its target from HasTokens at the moment it runs.
        _dispatcher.Dispatch(NavigateToTargetPage);
        _notificationService.UnregisterForRemoteNotifications();

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Nothing can await an async void method, so every exception is caught and reported here. With
    /// tokens it either handles a pending push notification or goes to home; without tokens it goes
    /// to login and shows the toast.
    /// </summary>
    public async void NavigateToTargetPage()
    {
        try
        {
            if (HasTokens())
            {
                if (_notificationService.PendingPushNotificationData is not null)
                {
                    // OPEN Lesson/Journal for pending notification on application startup!
                    await _notificationService.ProcessPendingPushNotificationAsync();
                }
                else
                {
                    await _navigationService.GoToAsync(Navigation.Absolute().ShellContent<HomePageModel>());
                }
            }
            else
            {
                await _navigationService.GoToAsync(Navigation.Absolute().ShellContent<Login.LoginPageModel>());
                _toastService.SetIsVisible(true);
            }
        }
        catch (Exception e)
        {
            _sentryHub.CaptureException(e);
        }
    }

    public async ValueTask OnAppearingAsync(LoginIntent intent)
    {
        // An empty string means no earlier login was stored on this device.
        var loginId = _localStorage.Get<string>(LocalStorageKeys.LoginIdKey, string.Empty);

        var currentUser = _authenticationService.CurrentUser;

        // Example: stored "A", current user "B" truncates the tables, clears both sync keys,
        // stores "B" and resets the flags, so every login step runs again. With no stored id
        // nothing is truncated. When the ids match, the saved flags are kept and login resumes
        // after the last finished step.
        if (loginId != currentUser.Id)
        {
            if (loginId != string.Empty)
            {
                await TruncateTablesAsync();
                // With the tables empty, the journal's download and sync ask for all of the new user's entries.
                _localStorage.Remove("LastUpdatedTime");
                _localStorage.Remove(LocalStorageKeys.JournalSyncDate);
            }

            _localStorage.Set(LocalStorageKeys.LoginIdKey, currentUser.Id);
            // Overwrites all flags with Authenticated alone, dropping any steps finished for the
            // earlier user.
            _localStorage.SetEnumFlags(LocalStorageKeys.LoginStateKey, LoginState.Authenticated);
        }

        TryLoginAsync();
    }

    private async Task TryLoginAsync()
    {
        Message = I18n.Texts.LoggingIn;

        if (HasTokens())
        {
            // Falls back to Authenticated when no flags are stored, so every step is still
            // pending.
            var loginState = _localStorage.GetEnumFlags(LocalStorageKeys.LoginStateKey, LoginState.Authenticated);

            _observabilityService.SetUser(_authenticationService.CurrentUser);
            _analyticsService.SetUser(_authenticationService.CurrentUser);

            // If any step fails, the logout path runs and navigates to the login page itself.
            if (await EnsureLoginProcessCompleted(loginState))
            {
                try
                {
                    await _journalState
                        .InitializeAsync(ObjectId.Parse(_authenticationService.CurrentUser.Id))
                        .ConfigureAwait(false);

                    await _journalState.SyncJournalsAsync().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Nothing awaits this method, so the failure is reported here and the
                    // navigation below still runs.
                    _sentryHub.CaptureException(ex);
                }
            }
            else
            {
                await OnAppearingAsync(new LogoutIntent());
                return;
            }
        }

        // Also reached when there are no tokens, in which case NavigateToTargetPage sends the user
        // to the login page.
        _dispatcher.Dispatch(NavigateToTargetPage);
    }

    private bool HasTokens()
    {
        return _tokensService.GetAuthToken() is not null &&
               _tokensService.GetRefreshToken() is not null;
    }

    private async Task<bool> EnsureLoginProcessCompleted(LoginState loginState)
    {
        // Each pass runs the first unfinished step in order and saves the flags, so a restart
        // skips finished steps. Example: with only OnboardingCompleted set, one pass downloads
        // templates, the next downloads entries. The first step that fails returns false.
        while (loginState != LoginState.Completed)
        {
            if (!loginState.HasFlag(LoginState.OnboardingCompleted))
            {
                if (!await EnsureOnboardingCompleted())
                {
                    return false;
                }

                loginState |= LoginState.OnboardingCompleted;
            }
            else if (!loginState.HasFlag(LoginState.JournalTemplatesRetrieved))
            {
                if (!await _downloadService.DownloadJournalTemplatesAsync(_downloadCancellationTokenSource.Token))
                {
                    return false;
                }

                loginState |= LoginState.JournalTemplatesRetrieved;
            }
            else if (!loginState.HasFlag(LoginState.JournalEntriesRetrieved))
            {
                if (!await _downloadService.DownloadJournalEntriesAsync(_downloadCancellationTokenSource.Token))
                {
                    return false;
                }

                loginState |= LoginState.JournalEntriesRetrieved;
            }

            _localStorage.SetEnumFlags(LocalStorageKeys.LoginStateKey, loginState);
        }

        return true;
    }

    private async Task<bool> EnsureOnboardingCompleted()
    {
        if (_authenticationService.ShouldUserBeOnboarded())
        {
            // A new source is created for each onboarding, and the verify-email push is dispatched
            // to the UI thread.
            _onboardingTaskCompletionSource = new TaskCompletionSource();

            _dispatcher.Dispatch(() => _navigationService.GoToAsync(Navigation.Relative().Push<VerifyEmailPageModel>()
                .WithIntent(VerifyEmailFlow.Onboarding)));

            // Waits until this page appears again, which happens when the pushed onboarding pages
            // are left.
            await _onboardingTaskCompletionSource.Task;

            // Cleared so later appearances of this page find nothing to complete.
            _onboardingTaskCompletionSource = null;

            // Check if whether the onboarding was completed. If the intro wasn't seen; it will still force you to the onboarding
            var shouldStillBeOnboarded = _authenticationService.ShouldUserBeOnboarded();

            if (shouldStillBeOnboarded)
            {
                return false;
            }
        }

        return true;
    }

    private async Task TruncateTablesAsync()
    {
        // One unit of work, disposed at the end of the method, clears the journal templates,
        // journal entries and deferred invocations left by the previous user.
        using var unitOfWork = _unitOfWorkFactory.Create();

        await unitOfWork.TruncateAsync<JournalTemplateEntity>();
        await unitOfWork.TruncateAsync<JournalEntryEntity>();
        await unitOfWork.TruncateAsync<DeferredInvocationEntity>();
    }

    public void Dispose()
    {
        _downloadCancellationTokenSource.Dispose();
    }

    public ValueTask OnAppearingAsync()
    {
        // Does nothing outside onboarding, and TrySetResult tolerates repeated appearances without
        // throwing.
        _onboardingTaskCompletionSource?.TrySetResult();
        return ValueTask.CompletedTask;
    }
}
