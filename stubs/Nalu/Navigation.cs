// Stands in for Nalu.Maui.Navigation: the attached page type of a ShellContent and the entry points of the navigation builders.
namespace Nalu;

public static class Navigation
{
    public static readonly BindableProperty PageTypeProperty =
        BindableProperty.CreateAttached("PageType", typeof(Type), typeof(Navigation), null);

    public static Type? GetPageType(BindableObject bindable) => (Type?)bindable.GetValue(PageTypeProperty);

    public static void SetPageType(BindableObject bindable, Type? value) => bindable.SetValue(PageTypeProperty, value);

    public static RelativeNavigation Relative(NavigationBehavior? behavior = null) => new(behavior);

    public static AbsoluteNavigation Absolute(NavigationBehavior? behavior = null) => new(behavior);
}
