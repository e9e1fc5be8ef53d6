/*
 * Hosts the app shell and reports lifecycle changes. The constructor builds the shell, a single
 * window is reused, and sleep and resume are broadcast as background and foreground messages
 * through the injected messenger.
 */
#nullable disable
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.Messages;
using EvneTro.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Platform;

namespace EvneTro;

[ExcludeFromCodeCoverage]
public partial class App : Microsoft.Maui.Controls.Application
{
    private readonly IMessenger _messenger;
    private Window _window;

    public App(IServiceProvider serviceProvider, IMessenger messenger)
    {
        InitializeComponent();

        _messenger = messenger;

        // Forces the light theme regardless of the device setting.
        UserAppTheme = AppTheme.Light;

        // ActivatorUtilities resolves the shell's constructor arguments from the service provider
        // without the shell itself having to be registered.
        MainPage = ActivatorUtilities.CreateInstance<AppShell>(serviceProvider);
    }

    protected override Window CreateWindow(IActivationState activationState)
    {
        return _window ??= base.CreateWindow(activationState);
    }

    protected override void OnSleep()
    {
        base.OnSleep();
        _messenger.Send(new ApplicationStateChangedMessage(ApplicationState.Background));
    }

    protected override void OnResume()
    {
        base.OnResume();
        _messenger.Send(new ApplicationStateChangedMessage(ApplicationState.Foreground));
    }
}
