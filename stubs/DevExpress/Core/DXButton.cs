// Stands in for DevExpress.Maui.Core's DXButton: a button whose content is text or a view, that runs its command when clicked
// and is disabled while the command cannot run.
using System.Windows.Input;

namespace DevExpress.Maui.Core;

public enum DXButtonType
{
    Accent,
    Filled,
    Outlined,
    Text,
    ToolButton,
}

public enum IconPlacement
{
    Left,
    Right,
}

[ContentProperty(nameof(Content))]
public class DXButton : View
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(object), typeof(DXButton),
        propertyChanged: (b, o, n) => ((DXButton)b).OnContentChanged(o, n));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(DXButton),
        propertyChanged: (b, o, n) => ((DXButton)b).OnCommandChanged((ICommand?)o, (ICommand?)n));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(DXButton),
        propertyChanged: (b, _, _) => ((DXButton)b).RefreshIsEnabledProperty());
    public static readonly BindableProperty ButtonTypeProperty = BindableProperty.Create(nameof(ButtonType), typeof(DXButtonType), typeof(DXButton), DXButtonType.Accent);
    public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(DXButton));
    public static readonly BindableProperty IconPlacementProperty = BindableProperty.Create(nameof(IconPlacement), typeof(IconPlacement), typeof(DXButton), IconPlacement.Left);
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(DXButton), default(CornerRadius));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DXButton));
    public static readonly BindableProperty DisabledTextColorProperty = BindableProperty.Create(nameof(DisabledTextColor), typeof(Color), typeof(DXButton));
    public static readonly BindableProperty DisabledIconColorProperty = BindableProperty.Create(nameof(DisabledIconColor), typeof(Color), typeof(DXButton));
    public static readonly BindableProperty DisabledBackgroundColorProperty = BindableProperty.Create(nameof(DisabledBackgroundColor), typeof(Color), typeof(DXButton));
    public static readonly BindableProperty PressedBackgroundColorProperty = BindableProperty.Create(nameof(PressedBackgroundColor), typeof(Color), typeof(DXButton));
    public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(DXButton), 0.0);
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(DXButton), default(Thickness));
    public static readonly BindableProperty HorizontalContentAlignmentProperty = BindableProperty.Create(nameof(HorizontalContentAlignment), typeof(LayoutAlignment), typeof(DXButton), LayoutAlignment.Center);
    public static readonly BindableProperty VerticalContentAlignmentProperty = BindableProperty.Create(nameof(VerticalContentAlignment), typeof(LayoutAlignment), typeof(DXButton), LayoutAlignment.Center);
    public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(DXButton));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(DXButton), 14.0);

    public event EventHandler? Clicked;

    public object? Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public DXButtonType ButtonType { get => (DXButtonType)GetValue(ButtonTypeProperty); set => SetValue(ButtonTypeProperty, value); }
    public ImageSource? Icon { get => (ImageSource?)GetValue(IconProperty); set => SetValue(IconProperty, value); }
    public IconPlacement IconPlacement { get => (IconPlacement)GetValue(IconPlacementProperty); set => SetValue(IconPlacementProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public Color? DisabledTextColor { get => (Color?)GetValue(DisabledTextColorProperty); set => SetValue(DisabledTextColorProperty, value); }
    public Color? DisabledIconColor { get => (Color?)GetValue(DisabledIconColorProperty); set => SetValue(DisabledIconColorProperty, value); }
    public Color? DisabledBackgroundColor { get => (Color?)GetValue(DisabledBackgroundColorProperty); set => SetValue(DisabledBackgroundColorProperty, value); }
    public Color? PressedBackgroundColor { get => (Color?)GetValue(PressedBackgroundColorProperty); set => SetValue(PressedBackgroundColorProperty, value); }
    public double BorderThickness { get => (double)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    public LayoutAlignment HorizontalContentAlignment { get => (LayoutAlignment)GetValue(HorizontalContentAlignmentProperty); set => SetValue(HorizontalContentAlignmentProperty, value); }
    public LayoutAlignment VerticalContentAlignment { get => (LayoutAlignment)GetValue(VerticalContentAlignmentProperty); set => SetValue(VerticalContentAlignmentProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

    protected override bool IsEnabledCore => base.IsEnabledCore && (Command?.CanExecute(CommandParameter) ?? true);

    /// <summary>
    /// A tap on the button: raises Clicked and runs the command, unless the button is disabled.
    /// </summary>
    public void SendClicked()
    {
        // A tap exists here only as SendClicked; nothing renders, so the icon, the colors for the
        // pressed and disabled states and the layout properties are only stored.
        if (IsEnabled)
            OnClicked();
    }

    protected virtual void OnClicked()
    {
        Clicked?.Invoke(this, EventArgs.Empty);
        if (Command?.CanExecute(CommandParameter) == true)
            Command.Execute(CommandParameter);
    }

    /// <summary>
    /// A string Content is only stored here, whereas the library shows it as the button's text; an
    /// Element becomes a logical child.
    /// </summary>
    private void OnContentChanged(object? oldContent, object? newContent)
    {
        if (oldContent is Element oldElement)
            RemoveLogicalChild(oldElement);
        if (newContent is Element newElement)
            AddLogicalChild(newElement);
    }

    private void OnCommandChanged(ICommand? oldCommand, ICommand? newCommand)
    {
        if (oldCommand is not null)
            oldCommand.CanExecuteChanged -= OnCanExecuteChanged;
        if (newCommand is not null)
            newCommand.CanExecuteChanged += OnCanExecuteChanged;
        RefreshIsEnabledProperty();
    }

    private void OnCanExecuteChanged(object? sender, EventArgs e) => RefreshIsEnabledProperty();
}
