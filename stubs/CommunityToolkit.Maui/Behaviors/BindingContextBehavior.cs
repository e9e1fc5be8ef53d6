// Stands in for CommunityToolkit.Maui's behavior base: a behavior shares the binding context of the view it is attached to,
// so its bindable properties bind like the view's own.
namespace CommunityToolkit.Maui.Behaviors;

public abstract class BindingContextBehavior<TView> : Behavior<TView> where TView : VisualElement
{
    protected TView? View { get; private set; }

    protected override void OnAttachedTo(TView bindable)
    {
        base.OnAttachedTo(bindable);
        View = bindable;
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnViewBindingContextChanged;
    }

    protected override void OnDetachingFrom(TView bindable)
    {
        bindable.BindingContextChanged -= OnViewBindingContextChanged;
        BindingContext = null;
        View = null;
        base.OnDetachingFrom(bindable);
    }

    private void OnViewBindingContextChanged(object? sender, EventArgs e) => BindingContext = View?.BindingContext;
}
