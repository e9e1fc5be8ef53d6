// Stands in for Nalu.Maui.Navigation: which page shows which page model.
namespace Nalu;

internal sealed class NavigationMap
{
    private readonly Dictionary<Type, Type> _pageByModel = [];
    private readonly Dictionary<Type, Type> _modelByPage = [];

    public void Add(Type pageModelType, Type pageType)
    {
        _pageByModel[pageModelType] = pageType;
        _modelByPage[pageType] = pageModelType;
    }

    public Type GetPageType(Type pageOrModelType) =>
        typeof(Page).IsAssignableFrom(pageOrModelType)
            ? pageOrModelType
            : _pageByModel.GetValueOrDefault(pageOrModelType) ?? throw new InvalidOperationException($"No page shows {pageOrModelType.Name}.");

    public Type? GetPageModelType(Type pageType) => _modelByPage.GetValueOrDefault(pageType);
}
