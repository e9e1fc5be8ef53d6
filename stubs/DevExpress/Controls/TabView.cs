// Stands in for DevExpress.Maui.Controls' TabView: tabs with a header and content, one of them selected.
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace DevExpress.Maui.Controls;

[ContentProperty(nameof(Items))]
public class TabView : View
{
    /// <summary>
    /// Nothing is drawn here: Items only become logical children, and the selection is just a
    /// stored index.
    /// </summary>
    public static readonly BindableProperty SelectedItemIndexProperty = BindableProperty.Create(nameof(SelectedItemIndex), typeof(int), typeof(TabView), 0, BindingMode.TwoWay);

    public TabView()
    {
        Items.CollectionChanged += OnItemsChanged;
    }

    public ObservableCollection<TabViewItem> Items { get; } = [];

    public int SelectedItemIndex { get => (int)GetValue(SelectedItemIndexProperty); set => SetValue(SelectedItemIndexProperty, value); }

    private void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (TabViewItem item in e.OldItems ?? Array.Empty<TabViewItem>())
            RemoveLogicalChild(item);
        foreach (TabViewItem item in e.NewItems ?? Array.Empty<TabViewItem>())
            AddLogicalChild(item);
    }
}

public class TabViewItem : ContentView
{
    public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TabViewItem));

    public string? HeaderText { get => (string?)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
}
