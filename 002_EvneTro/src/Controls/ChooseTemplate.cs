namespace EvneTro.Controls;

/// <summary>
/// Shows TrueTemplate or FalseTemplate by Value. A DataTemplateSelector picks by BoundTo, or by the
/// binding context when BoundTo is not set; BoundTo also becomes the content's binding context.
/// The content is built again only when the chosen template changes.
/// </summary>
public class ChooseTemplate : ContentView
{
    /// <summary>
    /// Defaults to false, so FalseTemplate shows until Value is set.
    /// </summary>
    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create(nameof(Value), typeof(bool), typeof(ChooseTemplate), false, propertyChanged: OnChanged);

    public static readonly BindableProperty TrueTemplateProperty =
        BindableProperty.Create(nameof(TrueTemplate), typeof(DataTemplate), typeof(ChooseTemplate), propertyChanged: OnChanged);

    public static readonly BindableProperty FalseTemplateProperty =
        BindableProperty.Create(nameof(FalseTemplate), typeof(DataTemplate), typeof(ChooseTemplate), propertyChanged: OnChanged);

    public static readonly BindableProperty BoundToProperty =
        BindableProperty.Create(nameof(BoundTo), typeof(object), typeof(ChooseTemplate), propertyChanged: OnChanged);

    private DataTemplate? _shownTemplate;

    public bool Value
    {
        get => (bool)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public DataTemplate? TrueTemplate
    {
        get => (DataTemplate?)GetValue(TrueTemplateProperty);
        set => SetValue(TrueTemplateProperty, value);
    }

    public DataTemplate? FalseTemplate
    {
        get => (DataTemplate?)GetValue(FalseTemplateProperty);
        set => SetValue(FalseTemplateProperty, value);
    }

    public object? BoundTo
    {
        get => GetValue(BoundToProperty);
        set => SetValue(BoundToProperty, value);
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        Update();
    }

    private static void OnChanged(BindableObject bindable, object oldValue, object newValue) =>
        ((ChooseTemplate)bindable).Update();

    private void Update()
    {
        // IsSet, not a null check: a BoundTo set to null still takes the place of the binding
        // context.
        var item = IsSet(BoundToProperty) ? BoundTo : BindingContext;
        var template = Value ? TrueTemplate : FalseTemplate;
        if (template is DataTemplateSelector selector)
        {
            // A selector with no item chooses nothing, which clears the content.
            template = item is null ? null : selector.SelectTemplate(item, this);
        }

        // Compared by reference, so switching Value between two uses of one template keeps the
        // existing content.
        if (!ReferenceEquals(template, _shownTemplate))
        {
            _shownTemplate = template;
            Content = template?.CreateContent() as View;
        }

        // When BoundTo turns null, content that was given BoundTo keeps it until it is rebuilt.
        if (Content is not null && BoundTo is not null)
        {
            Content.BindingContext = BoundTo;
        }
    }
}
