// Stands in for Nalu.Maui.Navigation: the registration of the navigation service, the pages and their page models.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Nalu;

public static class NaluNavigationExtensions
{
    /// <summary>
    /// Registers every page of the application's assembly with the page model named after it (XPage shows XPageModel),
    /// each pair scoped to the page; <paramref name="configure"/> adds the pairs that do not follow the names.
    /// </summary>
    public static MauiAppBuilder UseNaluNavigation<TApplication>(this MauiAppBuilder builder, Action<NaluNavigationOptions>? configure = null)
        where TApplication : Application
    {
        var map = new NavigationMap();
        var types = typeof(TApplication).Assembly.GetTypes().Where(t => t is { IsClass: true, IsAbstract: false, IsGenericTypeDefinition: false }).ToList();
        var modelsByName = types.GroupBy(t => t.Name).Where(g => g.Count() == 1).ToDictionary(g => g.Key, g => g.Single());
        var options = new NaluNavigationOptions(builder.Services, map);

        foreach (var pageType in types.Where(t => typeof(Page).IsAssignableFrom(t) && !typeof(Shell).IsAssignableFrom(t)))
        {
            builder.Services.TryAddScoped(pageType);
            if (modelsByName.TryGetValue(pageType.Name + "Model", out var pageModelType))
                options.AddPage(pageModelType, pageType);
        }

        configure?.Invoke(options);
        builder.Services.AddSingleton(map);
        builder.Services.AddSingleton<INavigationService, NavigationService>();
        return builder;
    }
}

public sealed class NaluNavigationOptions
{
    private readonly IServiceCollection _services;
    private readonly NavigationMap _map;

    internal NaluNavigationOptions(IServiceCollection services, NavigationMap map)
    {
        _services = services;
        _map = map;
    }

    public NaluNavigationOptions AddPage<TPageModel, TPage>() where TPageModel : class where TPage : Page
    {
        _services.TryAddScoped<TPage>();
        AddPage(typeof(TPageModel), typeof(TPage));
        return this;
    }

    internal void AddPage(Type pageModelType, Type pageType)
    {
        _services.TryAddScoped(pageModelType);
        _map.Add(pageModelType, pageType);
    }
}
