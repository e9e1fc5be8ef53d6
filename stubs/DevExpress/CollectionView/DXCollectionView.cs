// Stands in for DevExpress.Maui.CollectionView's DXCollectionView: it builds one view per item of ItemsSource from
// ItemTemplate (or the template its selector picks), follows the source's changes on the main thread, and runs its
// tap, pull-to-refresh and load-more commands.
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;

namespace DevExpress.Maui.CollectionView;

public class DXCollectionView : View
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DXCollectionView),
        propertyChanged: (b, o, n) => ((DXCollectionView)b).OnItemsSourceChanged((IEnumerable?)o, (IEnumerable?)n));
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(DXCollectionView),
        propertyChanged: (b, _, _) => ((DXCollectionView)b).BuildItemViews());
    public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ItemsLayoutOrientation), typeof(DXCollectionView), ItemsLayoutOrientation.Vertical);
    public static readonly BindableProperty ItemSpanCountProperty = BindableProperty.Create(nameof(ItemSpanCount), typeof(int), typeof(DXCollectionView), 1);
    public static readonly BindableProperty ItemSpacingProperty = BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(DXCollectionView), 0.0);
    public static readonly BindableProperty ItemSeparatorThicknessProperty = BindableProperty.Create(nameof(ItemSeparatorThickness), typeof(double), typeof(DXCollectionView), 0.0);
    public static readonly BindableProperty ItemSeparatorColorProperty = BindableProperty.Create(nameof(ItemSeparatorColor), typeof(Color), typeof(DXCollectionView));
    public static readonly BindableProperty IsScrollBarVisibleProperty = BindableProperty.Create(nameof(IsScrollBarVisible), typeof(bool), typeof(DXCollectionView), true);
    public static readonly BindableProperty UseRippleEffectProperty = BindableProperty.Create(nameof(UseRippleEffect), typeof(bool), typeof(DXCollectionView), false);
    public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(DXCollectionView));
    public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(DXCollectionView), false);
    public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(DXCollectionView), false);
    public static readonly BindableProperty PullToRefreshCommandProperty = BindableProperty.Create(nameof(PullToRefreshCommand), typeof(ICommand), typeof(DXCollectionView));
    public static readonly BindableProperty IsLoadMoreEnabledProperty = BindableProperty.Create(nameof(IsLoadMoreEnabled), typeof(bool), typeof(DXCollectionView), false);
    public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(DXCollectionView));

    private readonly List<View> _itemViews = [];

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public ItemsLayoutOrientation Orientation { get => (ItemsLayoutOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    public int ItemSpanCount { get => (int)GetValue(ItemSpanCountProperty); set => SetValue(ItemSpanCountProperty, value); }
    public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
    public double ItemSeparatorThickness { get => (double)GetValue(ItemSeparatorThicknessProperty); set => SetValue(ItemSeparatorThicknessProperty, value); }
    public Color? ItemSeparatorColor { get => (Color?)GetValue(ItemSeparatorColorProperty); set => SetValue(ItemSeparatorColorProperty, value); }
    public bool IsScrollBarVisible { get => (bool)GetValue(IsScrollBarVisibleProperty); set => SetValue(IsScrollBarVisibleProperty, value); }
    public bool UseRippleEffect { get => (bool)GetValue(UseRippleEffectProperty); set => SetValue(UseRippleEffectProperty, value); }
    public ICommand? TapCommand { get => (ICommand?)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
    public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
    public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
    public ICommand? PullToRefreshCommand { get => (ICommand?)GetValue(PullToRefreshCommandProperty); set => SetValue(PullToRefreshCommandProperty, value); }
    public bool IsLoadMoreEnabled { get => (bool)GetValue(IsLoadMoreEnabledProperty); set => SetValue(IsLoadMoreEnabledProperty, value); }
    public ICommand? LoadMoreCommand { get => (ICommand?)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }

    /// <summary>
    /// The index of the item at the top (or left) after the last scroll.
    /// </summary>
    public int FirstVisibleItemIndex { get; private set; }

    /// <summary>
    /// Only FirstVisibleItemIndex changes here and nothing scrolls, whereas the library scrolls its
    /// list to the item.
    /// </summary>
    public void ScrollTo(int itemIndex) => FirstVisibleItemIndex = Math.Clamp(itemIndex, 0, Math.Max(_itemViews.Count - 1, 0));

    /// <summary>
    /// The user taps the row of <paramref name="item"/>.
    /// </summary>
    public void SendTap(object? item) => Run(TapCommand, item, true);

    /// <summary>
    /// The user pulls the list down.
    /// </summary>
    public void SendPullToRefresh() => Run(PullToRefreshCommand, null, IsPullToRefreshEnabled);

    /// <summary>
    /// The user scrolls to the end of the list.
    /// </summary>
    public void SendLoadMore() => Run(LoadMoreCommand, null, IsLoadMoreEnabled);

    /// <summary>
    /// Running the pull-to-refresh command leaves IsRefreshing unchanged here, whereas the library
    /// sets it to true when the user pulls to refresh.
    /// </summary>
    private void Run(ICommand? command, object? parameter, bool enabled)
    {
        if (enabled && IsEnabled && command?.CanExecute(parameter) == true)
            command.Execute(parameter);
    }

    private void OnItemsSourceChanged(IEnumerable? oldSource, IEnumerable? newSource)
    {
        if (oldSource is INotifyCollectionChanged oldNotifying)
            oldNotifying.CollectionChanged -= OnItemsSourceCollectionChanged;
        if (newSource is INotifyCollectionChanged newNotifying)
            newNotifying.CollectionChanged += OnItemsSourceCollectionChanged;
        BuildItemViews();
    }

    // A source may change on any thread; the list builds its item views on the main thread, as a view must.
    private void OnItemsSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (Dispatcher.IsDispatchRequired)
            Dispatcher.Dispatch(BuildItemViews);
        else
            BuildItemViews();
    }

    /// <summary>
    /// Every change of the source, any item or the template rebuilds a view for every item, with no
    /// virtualization, unlike the library, which creates views only for the items near the visible
    /// area and updates them per change.
    /// </summary>
    private void BuildItemViews()
    {
        foreach (var view in _itemViews)
            RemoveLogicalChild(view);
        _itemViews.Clear();

        if (ItemsSource is null || ItemTemplate is null)
            return;

        foreach (var item in ItemsSource.Cast<object?>().ToList())
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            if (template.CreateContent() is not View view)
                continue;
            view.BindingContext = item;
            _itemViews.Add(view);
            AddLogicalChild(view);
        }
    }
}
