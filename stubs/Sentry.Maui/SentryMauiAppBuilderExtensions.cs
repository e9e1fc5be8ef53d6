// Stands in for Sentry.Maui's UseSentry: initializes the Sentry SDK and registers its hub.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Sentry.Extensibility;

namespace Sentry.Maui;

public static class SentryMauiAppBuilderExtensions
{
    public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<SentryMauiOptions> configureOptions)
    {
        var options = new SentryMauiOptions();
        configureOptions(options);
        // No Sentry server can be reached here: envelopes stay in memory unless the caller set a transport.
        options.Transport ??= new SentryEnvelopes();
        SentrySdk.Init(options);

        builder.Services.AddSingleton(options);
        builder.Services.AddSingleton<IHub>(HubAdapter.Instance);
        builder.Services.AddSingleton<ISentryClient>(HubAdapter.Instance);
        return builder;
    }
}
