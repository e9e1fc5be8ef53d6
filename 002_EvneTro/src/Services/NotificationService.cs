/*
 * Wraps a notification client to fetch paged notification history and the unread notifications,
 * showing a toast and reporting to Sentry when a fetch fails. It also turns a stored push payload
 * into shell navigation. A caller sets PendingPushNotificationData, then calls
 * ProcessPendingPushNotificationAsync, which reads that payload and sets it back to null when it
 * finishes, whether navigation worked or not. A one-slot semaphore turns away overlapping
 * processing calls instead of queueing them. Registration is handed to MainActivity, and
 * unregistration deletes the Firebase messaging token.
 */
using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models;
using IxtaTra.Client.Models.Notifications;
using EvneTro.Core.Extensions;
using EvneTro.I18n;
using EvneTro.Models.Lesson;
using EvneTro.Models.ModuleLesson;
using EvneTro.PageModels;
using EvneTro.PageModels.Journal;
using EvneTro.PageModels.LessonModule;
using Firebase.Messaging;
using MongoDB.Bson;
using Nalu;
using Sentry;
using ApiException = IxtaTra.Client.Exceptions.ApiException;

namespace EvneTro.Services
{
    [SuppressMessage("Blocker Code Smell", "S3697:\"OperationCanceledException\" should be caught when using a \"CancellationToken\" ", Justification = "False positive")]
    public sealed class NotificationService : INotificationService, IDisposable
    {
        private readonly INotificationClient _notificationClient;
        private readonly IToastService _toastService;
        private readonly IHub _sentryHub;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Tried with a zero timeout, so a second concurrent processing call returns at once and
        /// only logs a warning.
        /// </summary>
        private readonly SemaphoreSlim _notificationProcessingSemaphore = new(1, 1);

        public void RegisterForRemoteNotifications()
        {
            MainActivity.RegisterForRemoteNotifications();
        }

        public void UnregisterForRemoteNotifications()
        {
            FirebaseMessaging.Instance.DeleteToken();
        }

        /// <summary>
        /// Read by ProcessPendingPushNotificationAsync and set to null in that method's finally
        /// block, including on a call that was turned away.
        /// </summary>
        public PushNotificationData PendingPushNotificationData { get; set; }

        public NotificationService(INotificationClient notificationClient,
            IToastService toastService,
            IHub sentryHub,
            INavigationService navigationService)
        {
            _notificationClient = notificationClient;
            _toastService = toastService;
            _sentryHub = sentryHub;
            _navigationService = navigationService;
        }

        /// <summary>
        /// Fetches up to `fetch` items following lastItemId. On any failure it shows a toast,
        /// reports to Sentry and rethrows, so callers must handle the exception themselves.
        /// </summary>
        public async Task<IReadOnlyList<UserNotification>> GetNotificationHistory(int offset,
            int fetch,
            ObjectId? lastItemId,
            CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await _notificationClient.GetPaginatedAsync(fetch, lastItemId, cancellationToken).ConfigureAwait(false);
                return result.Notifications;
            }
            catch (Exception e)
            {
                // The no-internet text is shown only for an ApiException whose ErrorType is
                // NoInternet. Every other exception gets the generic message.
                _toastService.Show(e is ApiException { ErrorType: ApiErrorType.NoInternet }
                        ? Texts.NoInternetConnection
                        : Texts.GenericErrorMessage,
                    icon: "\ue131");
                _sentryHub.CaptureException(e);
                throw;
            }
        }

        /// <summary>
        /// Unlike GetNotificationHistory, errors are swallowed after the toast and report. Callers
        /// get an empty list and cannot tell a failure apart from having no unread items.
        /// </summary>
        public async Task<IReadOnlyList<UserNotification>> GetUnreadNotifications(CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await _notificationClient.GetAllUnreadAsync(cancellationToken).ConfigureAwait(false);
                return result.Notifications;
            }
            catch (Exception e)
            {
                _toastService.Show(e is ApiException { ErrorType: ApiErrorType.NoInternet }
                        ? Texts.NoInternetConnection
                        : Texts.GenericErrorMessage,
                    icon: "\ue131");
                _sentryHub.CaptureException(e);
                return Array.Empty<UserNotification>();
            }
        }

        public async Task ProcessPendingPushNotificationAsync()
        {
            var entered = false;
            try
            {
                // WaitAsync(0) returns false right away when the slot is held, and the assignment
                // records whether this call owns the slot. If PendingPushNotificationData is null,
                // reading its NotificationType throws, and the catch below reports it.
                if (entered = await _notificationProcessingSemaphore.WaitAsync(0))
                    await processPendingPushNotificationAsync();
                else
                    _sentryHub.CaptureMessage("Notification processing is already in progress", SentryLevel.Warning);
            }
            catch (Exception e)
            {
                // Navigation errors are reported here and not propagated, so the returned task
                // does not fault because of them.
                _sentryHub.CaptureException(e);
            }
            finally
            {
                PendingPushNotificationData = null;
                // Only the call that entered releases the semaphore, so a rejected call leaves the
                // running one alone.
                if (entered)
                    _notificationProcessingSemaphore.Release();
            }

            return;

            // Each case first navigates absolutely to the shell tab and then pushes the detail
            // page relative to it. The detail page therefore sits on top of its list tab.
            async Task processPendingPushNotificationAsync()
            {
                switch (PendingPushNotificationData.NotificationType)
                {
                    case NotificationType.Journal:
                        var intent = new LoadEntryIntent(PendingPushNotificationData.Id);
                        await _navigationService.GoToAsync(Navigation.Absolute().ShellContent<JournalPageModel>());
                        await _navigationService.GoToAsync(Navigation.Relative().Push<JournalEntryPageModel>().WithIntent(intent));
                        break;
                    case NotificationType.Lesson:
                        var lessonIntent = new LessonIntent(PendingPushNotificationData.Id, null);
                        await _navigationService.GoToAsync(Navigation.Absolute().ShellContent<LessonsPageModel>().WithIntent(new AssignedLessonsRefreshIntent()));
                        await _navigationService.GoToAsync(Navigation.Relative().Push<LessonPageModel>().WithIntent(lessonIntent));
                        break;
                    case NotificationType.ModuleLesson:
                        // A module notification needs a title, taken from the quoted text in the
                        // body. If no quoted text is found, no navigation happens. Notification
                        // types other than these three cases also do nothing.
                        if (PendingPushNotificationData.Body.GetTextBetweenQuotes(out var title))
                        {
                            var lessonsWithinModuleIntent = new LessonsWithinModuleIntent(PendingPushNotificationData.Id, title);
                            await _navigationService.GoToAsync(Navigation.Absolute().ShellContent<LessonsPageModel>().WithIntent(new AssignedLessonsRefreshIntent()));
                            await _navigationService.GoToAsync(Navigation.Relative().Push<LessonsWithinModulePageModel>()
                                .WithIntent(lessonsWithinModuleIntent));
                        }

                        break;
                }
            }
        }

        public void Dispose()
        {
            // Release the semaphore only after processing can no longer run, because a disposed
            // semaphore throws when waited on or released.
            _notificationProcessingSemaphore.Dispose();
        }
    }
}
