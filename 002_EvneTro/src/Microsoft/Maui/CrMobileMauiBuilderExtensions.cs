/*
 * Extension methods on MauiAppBuilder that fill the dependency container at startup, each
 * returning the builder so the calls can be chained. AddObservability sets up Sentry with a
 * callback that drops or enriches events by exception type, and the other methods register API
 * clients, platform services, the database context pool, deferred procedures, foreground hosted
 * services, popups and domain services. Nearly all registrations are singletons, so every consumer
 * shares one instance for the app's lifetime. Some registrations resolve services registered by
 * sibling methods (IVersionTracking for secure storage, IAuthenticationService for authentication
 * state), so all relevant methods must run before the container is built.
 */
using System.Diagnostics.CodeAnalysis;
using AutoMapper;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.Messaging;
using IxtaTra.Client;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Interfaces;
using IxtaTra.Client.Models;
using EvneTro;
using EvneTro.Client;
using EvneTro.Constants;
using EvneTro.Data;
using EvneTro.Popups;
using EvneTro.Services;
using EvneTro.States;
using EvneTro.ViewModels;
using Cr.Mobile.Clinical.Services;
using DevExpress.Maui.Controls;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Firebase.CloudMessaging;
using PendoMAUIPlugin;
using Sentry;
using Sentry.Maui;

namespace Microsoft.Maui;

[ExcludeFromCodeCoverage]
public static class CrMobileMauiBuilderExtensions
{
    public static MauiAppBuilder AddObservability(this MauiAppBuilder builder)
    {
        // Sentry options are set here once, and global mode keeps one scope for the whole app
        // rather than one per request.
        builder.UseSentry(options =>
        {
            options.Dsn = SentryConfig.Dsn;
            options.IsGlobalModeEnabled = true;
            options.StackTraceMode = StackTraceMode.Enhanced;
            // Events whose exception is an OperationCanceledException are filtered out, so
            // cancelled work is never reported.
            options.AddExceptionFilterForType<OperationCanceledException>();

            // Returning null from this callback discards the event, and returning it (possibly
            // modified) sends it. The logger check runs before the exception checks, so a later
            // branch can overwrite its transaction name: a MediaManager event carrying a
            // non-ignored ApiException ends up named with ApiErrorTransactionName.
            options.SetBeforeSend((sentryEvent, hint) =>
            {
                var ex = sentryEvent.Exception;

                if (sentryEvent.Logger == "MediaManager")
                {
                    sentryEvent.TransactionName = SentryConfig.MediaElementTransactionName;
                }

                if (ex is ApiException apiEx)
                {
                    // Either match is enough to drop the event. If the status code is in the
                    // ignored list, the event is discarded even when the error type is not
                    // ignored.
                    if (SentryConfig.IgnoredApiStatusCodes.Contains(apiEx.StatusCode) ||
                        SentryConfig.IgnoredApiErrorType.Contains(apiEx.ErrorType))
                    {
                        return null;
                    } else
                    {
                        sentryEvent.TransactionName = SentryConfig.ApiErrorTransactionName;
                        // The API details are attached as a named context. The error type is
                        // converted with ToString so the enum shows up by name rather than by
                        // number.
                        sentryEvent.Contexts[SentryConfig.ApiErrorContextName] = new
                        {
                            apiEx.StatusCode,
                            apiEx.ServerMessage,
                            ErrorType = apiEx.ErrorType.ToString(),
                            apiEx.HttpMethod,
                            apiEx.RequestPath,
                        };
                    }
                }
                else if (ex is EncodingException encodingEx)
                {
                    sentryEvent.TransactionName = SentryConfig.EncodingServiceTransactionName;
                    // The exception's own message replaces the event message so it appears as the
                    // event title.
                    sentryEvent.Message = encodingEx.Message;
                }
                else if (ex is DeviceRegistrationException deviceEx)
                {
                    sentryEvent.TransactionName = SentryConfig.EncodingServiceTransactionName;
                    sentryEvent.Message = deviceEx.Message;
                }

                return sentryEvent;
            });
        });

        builder.Services.AddSingleton<IObservabilityService, ObservabilityService>();

        return builder;
    }

    public static MauiAppBuilder AddCareClient(this MauiAppBuilder builder)
    {

        // Token, authentication, environment and account services are singletons.
        // AddCareDomainServices also exposes the same AuthenticationService instance as
        // IAuthenticationState, so that registration depends on this one.
        builder.Services.AddSingleton<ITokensService, CareTokensService>();
        builder.Services.AddSingleton<IAuthenticationService, AuthenticationService>();
        builder.Services.AddSingleton<ICareEnvironmentService, CareEnvironmentService>();
        builder.Services.AddSingleton<IAccountService, AccountService>();

        // A single API connector instance is shared by the whole process, alongside the per-area
        // clients registered below it.
        builder.Services.AddSingleton<IApiConnector, CareApiMobileConnector>();
        builder.Services.AddSingleton<IAuthClient, AuthClient>();
        builder.Services.AddSingleton<IUserClient, UserClient>();
        builder.Services.AddSingleton<ILessonClient, LessonClient>();
        builder.Services.AddSingleton<IJournalClient, JournalClient>();
        builder.Services.AddSingleton<ILessonActivityClient, LessonActivityClient>();
        builder.Services.AddSingleton<ILessonModuleClient, LessonModuleClient>();
        builder.Services.AddSingleton<IContentAreaClient, ContentAreaClient>();
        builder.Services.AddSingleton<INotificationClient, NotificationClient>();
        builder.Services.AddSingleton<IFileClient, FileClient>();
        builder.Services.AddSingleton<IAppInfoClient, AppInfoClient>();
        builder.Services.AddSingleton<IDeferredProceduresClient, DeferredProceduresClient>();

        builder.Services.AddSingleton<IToastService, ToastService>();

        return builder;
    }

    public static MauiAppBuilder AddCareGlobalServices(this MauiAppBuilder builder)
    {
        builder.ConfigureEffects(effects => effects.Add<PendoRoutingEffect, PendoPlatformEffect>());
        builder.Services.AddSingleton<IMediaManagerService, MediaManagerService>();
        builder.Services.AddSingleton<ILocalStorage, LocalStorage>();
        builder.Services.AddSingleton<IDownloadService, DownloadService>();
        builder.Services.AddSingleton<IPermissionsService, PermissionsService>();
        builder.Services.AddSingleton<IDeveloperService, DeveloperService>();
        builder.Services.AddSingleton<IFileDownloadService, FileDownloadService>();
        builder.Services.AddSingleton<IAnalyticsService, AnalyticsService>();
        // Platform defaults are registered as existing instances, so the container hands out
        // exactly these objects instead of constructing new ones.
        builder.Services.AddSingleton<IPreferences>(Preferences.Default);
        // The factory runs on the first resolution of ISecureStorage, not at registration, so the
        // first-launch wipe happens then and IVersionTracking must already be registered.
        builder.Services.AddSingleton<ISecureStorage>((sp) => SecureStorageFactory(sp));
        builder.Services.AddSingleton<TimeProvider>(TimeProvider.System);
        // The lambda defers creating the Pendo service until it is first requested.
        builder.Services.AddSingleton<IPendoService>(_ => PendoServiceFactory.CreatePendoService());
        builder.Services.AddSingleton<IEncodingService, EncodingService>();
        builder.Services.AddSingleton<IAppInfo>(AppInfo.Current);
        builder.Services.AddSingleton<IFirebaseCloudMessaging>(_ => CrossFirebaseCloudMessaging.Current);
        builder.Services.AddSingleton<IMessenger>(WeakReferenceMessenger.Default);
        builder.Services.AddSingleton<IVersionTracking>(VersionTracking.Default);
        builder.Services.AddSingleton<IConnectivity>(Connectivity.Current);
        builder.Services.AddSingleton<IConnectivityWaiter, ConnectivityWaiter>();
        builder.Services.AddSingleton<ILauncher>(Launcher.Default);
        // The mapper is built immediately, while this method runs, so a mapping configuration
        // error surfaces at startup.
        builder.Services.AddSingleton<IMapper>(MobileMapperConfiguration.CreateMapper());

        return builder;
    }

    public static MauiAppBuilder AddCareData(this MauiAppBuilder builder)
    {
        // CareDbContext is registered through a pooled, synchronized registration that takes
        // CareDbContextOptionsConfigurator as its options configurator type.
        builder.Services.AddSynchronizedDbContextPool<CareDbContext, CareDbContextOptionsConfigurator>();

        return builder;
    }

    public static MauiAppBuilder AddCareForegroundHostedServices(this MauiAppBuilder builder)
    {
        // Five procedure sets are added to the deferred-procedures registration through one
        // chained options call.
        builder.AddDeferredProcedures(options =>
            options.AddProcedures<LessonDeferredProcedures>()
                   .AddProcedures<NotificationsDeferredProcedures>()
                   .AddProcedures<JournalDeferredProcedures>()
                   .AddProcedures<MediaFileProcedures>()
                   .AddProcedures<DeviceRegistrationDeferredProcedures>());

        // Two foreground hosted services are added, one for notification polling and one for app
        // version checks.
        builder.Services.AddForegroundHostedService<NotificationsPollerForegroundHostedService>()
                        .AddForegroundHostedService<AppVersionForegroundHostedService>();


        return builder;
    }

    /// <summary>
    /// Returns the platform's default secure storage, first clearing it on the very first launch so
    /// a fresh install starts with no stored secrets. For example, when IsFirstLaunchEver is true
    /// RemoveAll runs once, and on any later launch it is false and the storage is returned
    /// untouched.
    /// </summary>
    private static ISecureStorage SecureStorageFactory(IServiceProvider serviceProvider)
    {
        var secureStorage = SecureStorage.Default;

        var versionTracking = serviceProvider.GetRequiredService<IVersionTracking>();

        if (versionTracking.IsFirstLaunchEver)
        {
            secureStorage.RemoveAll();
        }

        return secureStorage;
    }

    public static MauiAppBuilder AddCarePopups(this MauiAppBuilder builder)
    {
        // The popup manager is a singleton, and each AddPopup call pairs a DevExpress popup view
        // type with its view model type.
        builder.Services.AddSingleton<IPopupManager, PopupManager>()
                        .AddPopup<ConfirmPopup, ConfirmPopupViewModel>()
                        .AddPopup<ShareJournalEntryPopup, ShareJournalEntryPopupViewModel>()
                        .AddPopup<ForceUpgradePopup, ForceUpgradePopupViewModel>()
                        .AddPopup<NewAppVersionPopup, NewAppVersionPopupViewModel>();

        return builder;
    }

    /// <summary>
    /// Registers a singleton PopupDescriptor keyed by the view model type that records the popup's
    /// view type. The popup view itself is not registered here, and the DXPopup constraint rejects
    /// non-DevExpress popup types at compile time.
    /// </summary>
    private static IServiceCollection AddPopup<TPopup, TPopupModel>(this IServiceCollection services)
        where TPopup : DXPopup
        where TPopupModel : class
    {
        services.AddSingleton(new PopupDescriptor<TPopupModel>(typeof(TPopup)));

        return services;
    }

    public static MauiAppBuilder AddCareDomainServices(this MauiAppBuilder builder)
    {
        // Domain services, states and two view models are singletons, so list and search state
        // persists across navigation. IAuthenticationState is forwarded to the
        // IAuthenticationService instance, so both interfaces resolve to one object.
        builder.Services.AddSingleton<IUserService, UserService>()
                        .AddSingleton<ILessonService, LessonService>()
                        .AddSingleton<IJournalService, JournalService>()
                        .AddSingleton<IContentAreaService, ContentAreaService>()
                        .AddSingleton<INotificationService, NotificationService>()
                        .AddSingleton<ILessonModuleService, LessonModuleService>()
                        .AddSingleton<IJournalState, JournalState>()
                        .AddSingleton<INotificationState, NotificationState>()
                        .AddSingleton<IAppInfoService, AppInfoService>()
                        .AddSingleton<IAuthenticationState>(sp => sp.GetRequiredService<IAuthenticationService>())
                        .AddSingleton<IAssignedLessonsViewModel, AssignedLessonsViewModel>()
                        .AddSingleton<ILessonSearchViewModel, LessonSearchViewModel>();

        return builder;
    }
}
