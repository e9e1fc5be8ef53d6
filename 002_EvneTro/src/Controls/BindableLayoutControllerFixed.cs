using System.Collections;
using System.Collections.Specialized;
using Microsoft.Maui.Controls;

namespace EvneTro.Controls;

/// <summary>
/// Keeps a bindable layout's children in step with its items source, template and empty view. Values set between
/// StartBatchUpdate and EndBatchUpdate rebuild the children once.
/// </summary>
internal sealed class BindableLayoutControllerFixed
{
    private readonly IBindableLayout _layout;
    private IEnumerable? _itemsSource;
    private DataTemplate? _itemTemplate;
    private DataTemplateSelector? _itemTemplateSelector;
    private object? _emptyView;
    private DataTemplate? _emptyViewTemplate;
    private bool _isBatchUpdate;
    private bool _showsEmptyView;

    public BindableLayoutControllerFixed(IBindableLayout layout) => _layout = layout;

    public IEnumerable? ItemsSource
    {
        get => _itemsSource;
        set
        {
            // Unhook the old source first, or its changes would keep rebuilding this layout.
            if (_itemsSource is INotifyCollectionChanged oldSource)
                oldSource.CollectionChanged -= OnCollectionChanged;

            _itemsSource = value;
            if (_itemsSource is INotifyCollectionChanged newSource)
                newSource.CollectionChanged += OnCollectionChanged;

            // Setting the same source again still rebuilds every child.
            CreateChildren();
        }
    }

    public DataTemplate? ItemTemplate { get => _itemTemplate; set { _itemTemplate = value; CreateChildren(); } }

    public DataTemplateSelector? ItemTemplateSelector { get => _itemTemplateSelector; set { _itemTemplateSelector = value; CreateChildren(); } }

    public object? EmptyView { get => _emptyView; set { _emptyView = value; CreateChildren(); } }

    public DataTemplate? EmptyViewTemplate { get => _emptyViewTemplate; set { _emptyViewTemplate = value; CreateChildren(); } }

    /// <summary>
    /// Not counted: the first EndBatchUpdate ends the batch, however many StartBatchUpdate calls
    /// came before.
    /// </summary>
    public void StartBatchUpdate() => _isBatchUpdate = true;

    public void EndBatchUpdate()
    {
        _isBatchUpdate = false;
        CreateChildren();
    }

    private void CreateChildren()
    {
        if (_isBatchUpdate)
            return;

        _layout.Clear();
        // Take a snapshot so the count and the loop see the same items.
        var items = _itemsSource?.Cast<object?>().ToList() ?? [];
        _showsEmptyView = items.Count == 0;
        if (_showsEmptyView)
        {
            // EmptyViewTemplate wins over EmptyView; with neither set, the layout stays empty.
            var emptyView = _emptyViewTemplate?.CreateContent() ?? _emptyView;
            if (emptyView is not null)
                _layout.Add(emptyView);
            return;
        }

        foreach (var item in items)
            _layout.Add(CreateItemView(item));
    }

    private object CreateItemView(object? item)
    {
        // The selector's choice comes first; ItemTemplate is used when there is no selector or it
        // returns null.
        var template = _itemTemplateSelector?.SelectTemplate(item, (BindableObject)_layout) ?? _itemTemplate;
        if (template?.CreateContent() is View view)
        {
            view.BindingContext = item;
            return view;
        }

        // With no template, a View item is added as it is and anything else is shown as text in a
        // Label.
        return item as View ?? new Label { Text = item?.ToString() };
    }

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // A change to or from an empty source swaps the empty view, so it rebuilds; so do moves and resets.
        if (_isBatchUpdate || _showsEmptyView || _itemsSource?.Cast<object?>().Any() != true)
        {
            CreateChildren();
            return;
        }

        // Here the children match the source one to one, so source indexes are child indexes.
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add when e.NewItems is not null:
                for (var i = 0; i < e.NewItems.Count; i++)
                    _layout.Insert(CreateItemView(e.NewItems[i]), e.NewStartingIndex + i);
                break;
            case NotifyCollectionChangedAction.Remove when e.OldItems is not null:
                for (var i = 0; i < e.OldItems.Count; i++)
                    _layout.RemoveAt(e.OldStartingIndex);
                break;
            case NotifyCollectionChangedAction.Replace when e.NewItems is not null:
                for (var i = 0; i < e.NewItems.Count; i++)
                    _layout.Replace(CreateItemView(e.NewItems[i]), e.NewStartingIndex + i);
                break;
            // Also covers any Add, Remove or Replace event whose item list is null.
            default:
                CreateChildren();
                break;
        }
    }
}
