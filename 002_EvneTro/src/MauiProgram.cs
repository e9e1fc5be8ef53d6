using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using IxtaTra.Client.Models.Journal;
using EvneTro.Controls;
using EvneTro.Core.Serialization;
using EvneTro.Data.AppEvent;
using EvneTro.Data.Files;
using EvneTro.Data.Files.AwsInterop;
using EvneTro.Data.Journal;
using EvneTro.Data.Lesson;
using EvneTro.Data.Localization;
using EvneTro.Data.Profile;
using EvneTro.Data.RemoteNotifications;
using EvneTro.Data.RemoteNotifications.Platforms;
using EvneTro.Data.SelectionLists;
using EvneTro.Data.User;
using EvneTro.Data.UserPreferences;
using EvneTro.Pages;
using EvneTro.PageModels;
using EvneTro.Pages.Lesson;
using EvneTro.Pages.Journal;
using EvneTro.Pages.UserProfile;
using EvneTro.Platforms.Android;
using EvneTro.Resources.Translations;
using EvneTro.Services;
using EvneTro.Services.Device;
using EvneTro.Services.Encryption;
using EvneTro.Services.Journal;
using EvneTro.Services.Lesson;
using EvneTro.Services.Messages;
using EvneTro.Services.SelectionLists;
using EvneTro.Services.Timers;
using EvneTro.Services.UserPreferences;
using EvneTro.ViewModels;
using DevExpress.Maui.CollectionView;
using DevExpress.Maui.Core;
using DevExpress.Maui.Gauges;
using Microsoft.Extensions.Logging;
using EvneTro.Data.KeyValues;
using Sentry.Maui;
using Microsoft.Maui.Hosting;
using Newtonsoft.Json;
using Sentry;
using CommunityToolkit.Maui;
using EvneTro.Data.Serialization;
using EvneTro.Data.Social;
using EvneTro.Data.Sync;
using EvneTro.Pages.FamilyCare;
using EvneTro.Pages.Social;
using EvneTro.Services.Connectivity;
using EvneTro.Services.Sync;
using EvneTro.ViewModels.Error;
using EvneTro.Services.Caching;
using CommunityToolkit.Maui.Alerts;
using EvneTro.Pages.Internal;
using Maui.BindableProperty.Generator.Core;
using Microsoft.Maui.Controls.Hosting;

namespace EvneTro;

/// <summary>
/// Host setup is left out of code coverage.
/// </summary>
[ExcludeFromCodeCoverage]
public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseNaluNavigation<App>()
            .AddObservability()
            .ConfigureMauiHandlers(HandlersPatcher.ConfigureHandlers)
            .UseForegroundHostedServices()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("Inter-Light.ttf", Typography.FontLight);
                fonts.AddFont("Inter-Regular.ttf", Typography.FontRegular);
                fonts.AddFont("Inter-Medium.ttf", Typography.FontMedium);
                fonts.AddFont("Inter-SemiBold.ttf", Typography.FontSemiBold);
                fonts.AddFont("Inter-Bold.ttf", Typography.FontBold);
                fonts.AddFont("Inter-Italic.ttf", Typography.FontItalic);
                fonts.AddFont("MaterialSymbols-Filled.ttf", Typography.IconFontFilled);
                fonts.AddFont("MaterialSymbols-Outlined.ttf", Typography.IconFontOutlined);
            });

        builder.AddCareClient()
               .AddCareGlobalServices()
               .AddCareData()
               .AddCareForegroundHostedServices()
               .AddCarePopups()
               .AddCareDomainServices();

#if DEBUG
        builder.Logging.AddDebug();
#endif

        return builder.Build();
    }
}
