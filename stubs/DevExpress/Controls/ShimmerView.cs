// Stands in for DevExpress.Maui.Controls' ShimmerView: a placeholder view shown with a shimmer while content loads.
namespace DevExpress.Maui.Controls;

public class ShimmerView : ContentView
{
    public static readonly BindableProperty LoadingViewProperty = BindableProperty.Create(nameof(LoadingView), typeof(View), typeof(ShimmerView),
        propertyChanged: (b, o, n) => ((ShimmerView)b).OnLoadingViewChanged((View?)o, (View?)n));

    public View? LoadingView { get => (View?)GetValue(LoadingViewProperty); set => SetValue(LoadingViewProperty, value); }

    private void OnLoadingViewChanged(View? oldView, View? newView)
    {
        if (oldView is not null)
            RemoveLogicalChild(oldView);
        if (newView is not null)
            AddLogicalChild(newView);
    }
}
