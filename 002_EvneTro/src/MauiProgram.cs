using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using IxtaTra.Client.Models.Journal;
using EvneTro.Controls;
using EvneTro.Data.Files;
using EvneTro.Data.Journal;
using EvneTro.Pages;
using EvneTro.PageModels;
using EvneTro.Pages.Lesson;
using EvneTro.Pages.Journal;
using EvneTro.Pages.UserProfile;
using EvneTro.Services;
using EvneTro.ViewModels;
using DevExpress.Maui.CollectionView;
using DevExpress.Maui.Core;
using DevExpress.Maui.Gauges;
using Microsoft.Extensions.Logging;
using Sentry.Maui;
using Microsoft.Maui.Hosting;
using Sentry;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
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
