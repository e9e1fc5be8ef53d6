/*
 * Hosts the app's navigation shell, which starts on InitializationPage with a StartupIntent,
 * builds its view model from the service provider and, after every navigation, tells the app-info
 * service whether a root page other than InitializationPage is showing.
 */
using EvneTro.PageModels;
using EvneTro.Pages;
using EvneTro.Pages.Journal;
using EvneTro.Pages.Lesson;
using EvneTro.Pages.UserProfile;
using EvneTro.Services;
using Microsoft.Extensions.DependencyInjection;
using Nalu;

namespace EvneTro;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public partial class AppShell : NaluShell
{
    private readonly IAppInfoService _versionService;

    public AppShell(INavigationService navigationService, IServiceProvider serviceProvider,
        IAppInfoService versionService)
        : base(navigationService, typeof(InitializationPage), new StartupIntent())
    {
        _versionService = versionService;
        InitializeComponent();

        BindingContext = ActivatorUtilities.CreateInstance<AppShellViewModel>(serviceProvider);
    }

    protected override void OnNavigated(ShellNavigatedEventArgs args)
    {
        base.OnNavigated(args);

        if (Handler is null)
            return;

        var navigation = CurrentPage.Navigation;
        // Pushed pages plus modal pages; a total of 1 means only a root page is visible, for
        // example a navigation stack of 1 with no modals.
        var stackSize = navigation.NavigationStack.Count + navigation.ModalStack.Count;
        _versionService.OnNavigated(stackSize == 1 && CurrentPage is not InitializationPage);
    }
}
