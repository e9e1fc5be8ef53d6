// Stands in for DevExpress.Maui.Core's DXToggleButton: a click checks or unchecks it; checked buttons of one group exclude each other.
namespace DevExpress.Maui.Core;

public class DXToggleButton : DXButton
{
    private static readonly Dictionary<string, List<WeakReference<DXToggleButton>>> s_groups = [];

    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(DXToggleButton), false,
        BindingMode.TwoWay, propertyChanged: (b, _, n) => ((DXToggleButton)b).OnIsCheckedChanged((bool)n));
    public static readonly BindableProperty GroupNameProperty = BindableProperty.Create(nameof(GroupName), typeof(string), typeof(DXToggleButton),
        propertyChanged: (b, o, n) => ((DXToggleButton)b).OnGroupNameChanged((string?)o, (string?)n));
    public static readonly BindableProperty AllowUncheckInGroupProperty = BindableProperty.Create(nameof(AllowUncheckInGroup), typeof(bool), typeof(DXToggleButton), false);

    public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    public string? GroupName { get => (string?)GetValue(GroupNameProperty); set => SetValue(GroupNameProperty, value); }
    public bool AllowUncheckInGroup { get => (bool)GetValue(AllowUncheckInGroupProperty); set => SetValue(AllowUncheckInGroupProperty, value); }

    protected override void OnClicked()
    {
        if (!IsChecked || GroupName is null || AllowUncheckInGroup)
            IsChecked = !IsChecked;
        base.OnClicked();
    }

    private void OnIsCheckedChanged(bool isChecked)
    {
        if (!isChecked || GroupName is null || !s_groups.TryGetValue(GroupName, out var group))
            return;

        foreach (var reference in group.ToList())
        {
            if (reference.TryGetTarget(out var other) && other != this)
                other.IsChecked = false;
        }
    }

    private void OnGroupNameChanged(string? oldName, string? newName)
    {
        if (oldName is not null && s_groups.TryGetValue(oldName, out var oldGroup))
            oldGroup.RemoveAll(r => !r.TryGetTarget(out var b) || b == this);
        if (newName is null)
            return;

        if (!s_groups.TryGetValue(newName, out var group))
            s_groups[newName] = group = [];
        group.RemoveAll(r => !r.TryGetTarget(out _));
        group.Add(new WeakReference<DXToggleButton>(this));
    }
}
