// Stand-in for Syncfusion.Maui.ListView.SfListView (package not served): a CollectionView that
// shows ItemsSource shaped by its DataSource (filter, sort, group), wraps each item in a SwipeView
// that reports taps and swipes, and offers a "Load More" footer. Only the members the program uses.
using System.Collections;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.ListView.Helpers;
using Syncfusion.Maui.ListView.Internals;

namespace Syncfusion.Maui.ListView;

public class SfListView : CollectionView
{
    public static new readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfListView),
        propertyChanged: (bindable, _, _) => ((SfListView)bindable).OnItemsSourceChanged());

    public static new readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView),
        propertyChanged: (bindable, _, _) => ((SfListView)bindable).UpdateItemTemplate());

    public static readonly BindableProperty StartSwipeTemplateProperty = BindableProperty.Create(nameof(StartSwipeTemplate), typeof(DataTemplate), typeof(SfListView),
        propertyChanged: (bindable, _, _) => ((SfListView)bindable).UpdateItemTemplate());

    public static readonly BindableProperty EndSwipeTemplateProperty = BindableProperty.Create(nameof(EndSwipeTemplate), typeof(DataTemplate), typeof(SfListView),
        propertyChanged: (bindable, _, _) => ((SfListView)bindable).UpdateItemTemplate());

    public static readonly BindableProperty AllowSwipingProperty = BindableProperty.Create(nameof(AllowSwiping), typeof(bool), typeof(SfListView), false,
        propertyChanged: (bindable, _, _) => ((SfListView)bindable).UpdateItemTemplate());

    public static readonly BindableProperty IsLazyLoadingProperty = BindableProperty.Create(nameof(IsLazyLoading), typeof(bool), typeof(SfListView), false);

    public static readonly BindableProperty AutoFitModeProperty = BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.Height);

    public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(nameof(DataSource), typeof(DataSource.DataSource), typeof(SfListView),
        defaultValueCreator: _ => new DataSource.DataSource(),
        propertyChanged: (bindable, oldValue, newValue) => ((SfListView)bindable).OnDataSourceChanged(oldValue as DataSource.DataSource, newValue as DataSource.DataSource));

    public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(SfListView),
        propertyChanged: (bindable, _, _) => ((SfListView)bindable).UpdateFooter());

    public static readonly BindableProperty LoadMoreCommandParameterProperty = BindableProperty.Create(nameof(LoadMoreCommandParameter), typeof(object), typeof(SfListView));

    public static readonly BindableProperty LoadMoreOptionProperty = BindableProperty.Create(nameof(LoadMoreOption), typeof(LoadMoreOption), typeof(SfListView), LoadMoreOption.None,
        propertyChanged: (bindable, _, _) => ((SfListView)bindable).UpdateFooter());

    private readonly SwipeItemViews m_itemViews;
    private IList<object> m_shownItems = Array.Empty<object>();

    public SfListView()
    {
        m_itemViews = new SwipeItemViews(this);
        OnDataSourceChanged(null, DataSource);
    }

    /// <summary>
    /// ItemTapped comes from the tap gesture on each item's swipe view. Nothing in this stub raises
    /// ItemLongPress, on touch or pointer, whereas Syncfusion's list view raises it when an item is
    /// long pressed.
    /// </summary>
    public event EventHandler<ItemTappedEventArgs>? ItemTapped;

    /// <summary>
    /// A pointer device raises no long press here.
    /// </summary>
    public event EventHandler<ItemLongPressEventArgs>? ItemLongPress;

    public event EventHandler<SwipeStartingEventArgs>? SwipeStarting;

    public event EventHandler<SwipingEventArgs>? Swiping;

    public event EventHandler<SwipeEndedEventArgs>? SwipeEnded;

    public event EventHandler<ResetSwipeEventArgs>? SwipeReset;

    public new object? ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public new DataTemplate? ItemTemplate
    {
        get => (DataTemplate?)GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }

    public DataTemplate? StartSwipeTemplate
    {
        get => (DataTemplate?)GetValue(StartSwipeTemplateProperty);
        set => SetValue(StartSwipeTemplateProperty, value);
    }

    public DataTemplate? EndSwipeTemplate
    {
        get => (DataTemplate?)GetValue(EndSwipeTemplateProperty);
        set => SetValue(EndSwipeTemplateProperty, value);
    }

    public bool AllowSwiping
    {
        get => (bool)GetValue(AllowSwipingProperty);
        set => SetValue(AllowSwipingProperty, value);
    }

    /// <summary>
    /// While true, the footer shows a busy indicator instead of the load more button.
    /// </summary>
    public bool IsLazyLoading
    {
        get => (bool)GetValue(IsLazyLoadingProperty);
        set => SetValue(IsLazyLoadingProperty, value);
    }

    /// <summary>
    /// Items are measured one by one in either mode.
    /// </summary>
    public AutoFitMode AutoFitMode
    {
        get => (AutoFitMode)GetValue(AutoFitModeProperty);
        set => SetValue(AutoFitModeProperty, value);
    }

    public DataSource.DataSource? DataSource
    {
        get => (DataSource.DataSource?)GetValue(DataSourceProperty);
        set => SetValue(DataSourceProperty, value);
    }

    public ICommand? LoadMoreCommand
    {
        get => (ICommand?)GetValue(LoadMoreCommandProperty);
        set => SetValue(LoadMoreCommandProperty, value);
    }

    public object? LoadMoreCommandParameter
    {
        get => GetValue(LoadMoreCommandParameterProperty);
        set => SetValue(LoadMoreCommandParameterProperty, value);
    }

    public LoadMoreOption LoadMoreOption
    {
        get => (LoadMoreOption)GetValue(LoadMoreOptionProperty);
        set => SetValue(LoadMoreOptionProperty, value);
    }

    public void ScrollTo(object item, ScrollToPosition position, bool disableAnimation) =>
        ScrollTo(item, null, position, !disableAnimation);

    /// <summary>
    /// Opens the swipe view of the item: a positive offset shows the start template, a negative one
    /// the end template.
    /// </summary>
    public void SwipeItem(object item, double offset) => m_itemViews.Swipe(item, offset);

    /// <summary>
    /// Closes the swiped item, and raises SwipeReset for it.
    /// </summary>
    public void ResetSwipeItem(bool animate = false) => m_itemViews.Reset(animate);

    internal int IndexOf(object? item) => item == null ? -1 : m_shownItems.IndexOf(item);

    internal void OnItemTapped(object item) => ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));

    internal void OnSwipeStarting(SwipeStartingEventArgs e) => SwipeStarting?.Invoke(this, e);

    internal void OnSwiping(SwipingEventArgs e) => Swiping?.Invoke(this, e);

    internal void OnSwipeEnded(SwipeEndedEventArgs e) => SwipeEnded?.Invoke(this, e);

    internal void OnSwipeReset(ResetSwipeEventArgs e) => SwipeReset?.Invoke(this, e);

    private void OnDataSourceChanged(DataSource.DataSource? oldDataSource, DataSource.DataSource? newDataSource)
    {
        if (oldDataSource != null)
        {
            oldDataSource.Changed -= DataSource_Changed;
            oldDataSource.Source = null;
        }
        if (newDataSource != null)
        {
            newDataSource.Changed += DataSource_Changed;
            newDataSource.Source = ItemsSource as IEnumerable;
        }
        ShowItems();
    }

    private void OnItemsSourceChanged()
    {
        if (DataSource != null)
            DataSource.Source = ItemsSource as IEnumerable;
        else
            ShowItems();
    }

    private void DataSource_Changed(object? sender, EventArgs e) => ShowItems();

    private void ShowItems()
    {
        var items = DataSource?.GetShapedItems() ?? ItemsSource as IEnumerable;
        IsGrouped = DataSource?.GroupDescriptors.Count > 0;
        m_shownItems = IsGrouped ? items!.Cast<IEnumerable>().SelectMany(group => group.Cast<object>()).ToList() : items?.Cast<object>().ToList() ?? new List<object>();
        base.ItemsSource = items;
    }

    private void UpdateItemTemplate() =>
        base.ItemTemplate = ItemTemplate == null ? null : new DataTemplate(() => m_itemViews.Create(ItemTemplate, AllowSwiping ? StartSwipeTemplate : null, AllowSwiping ? EndSwipeTemplate : null));

    private void UpdateFooter() =>
        Footer = LoadMoreOption == LoadMoreOption.Manual && LoadMoreCommand != null ? new LoadMoreView(this) : null;
}
