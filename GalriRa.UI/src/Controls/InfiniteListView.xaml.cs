/*
 * Wraps a list view, its data source and a search bar, all loaded by InitializeComponent, as one
 * bindable control that shows items and supports swiping, grouping, sorting, filtering, searching
 * and loading more. Most bindable properties have a change callback that pushes the new value into
 * the list view, data source or search bar. The opposite direction uses OneWayToSource properties,
 * Scrollable and RefreshFilterCommand, which hand this control and a refresh command to the
 * binding context. List view events are either passed to the tap and hold commands or re-raised as
 * this control's own swipe events. Event handlers are added in the constructor and removed in
 * Dispose, which also drops the load more command's CanExecuteChanged subscription.
 */
using GalriRa.UI.Extensions;
using GalriRa.UI.Grouping;
using GalriRa.UI.Gestures;
using GalriRa.UI.Scrolling;
using GalriRa.UI.Sorting;
using Qualefen.Extensions;
using Qualefen.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.DataSource.Extensions;
using System;
using System.Collections;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ListView.Helpers;
using Syncfusion.Maui.ListView.Internals;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ItemTappedEventArgs = Syncfusion.Maui.ListView.ItemTappedEventArgs;
using ResetSwipeEventArgs = GalriRa.UI.Gestures.ResetSwipeEventArgs;
using GroupDescriptor = Syncfusion.Maui.DataSource.GroupDescriptor;
using ScrollToPosition = GalriRa.UI.Scrolling.ScrollToPosition;
using SwipeEndedEventArgs = GalriRa.UI.Gestures.SwipeEndedEventArgs;
using SwipeStartedEventArgs = GalriRa.UI.Gestures.SwipeStartedEventArgs;
using SwipingEventArgs = GalriRa.UI.Gestures.SwipingEventArgs;

namespace GalriRa.UI.Controls
{
    /// <summary>
    /// Infinite list view.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ExcludeFromCodeCoverage]
    public partial class InfiniteListView : ContentView, IDisposable, ISwipeable, IScrollable
    {
        #region Fields
        /// <summary>
        /// Items source property.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(InfiniteListView), null, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                        {
                            ((InfiniteListView)bindable).m_listView.ItemsSource = newValue;
                        });

        /// <summary>
        /// Item template property.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(InfiniteListView), null, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                        {
                            ((InfiniteListView)bindable).m_listView.ItemTemplate = newValue as DataTemplate;
                        });

        /// <summary>
        /// Left swipe template property.
        /// </summary>
        public static readonly BindableProperty LeftSwipeTemplateProperty = BindableProperty.Create(nameof(LeftSwipeTemplate), typeof(DataTemplate), typeof(InfiniteListView), null, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                        {
                            ((InfiniteListView)bindable).m_listView.StartSwipeTemplate = (DataTemplate)newValue;
                        });

        /// <summary>
        /// Right swipe template property.
        /// </summary>
        public static readonly BindableProperty RightSwipeTemplateProperty = BindableProperty.Create(nameof(RightSwipeTemplate), typeof(DataTemplate), typeof(InfiniteListView), null, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                        {
                            ((InfiniteListView)bindable).m_listView.EndSwipeTemplate = (DataTemplate)newValue;
                        });

        /// <summary>
        /// Is busy property.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(InfiniteListView), false, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                         {
                             ((InfiniteListView)bindable).m_listView.IsLazyLoading = (bool)newValue;
                         });

        /// <summary>
        /// Allow swiping property.
        /// </summary>
        public static readonly BindableProperty AllowSwipingProperty = BindableProperty.Create(nameof(AllowSwiping), typeof(bool), typeof(InfiniteListView), defaultValue: false, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                         {
                             ((InfiniteListView)bindable).m_listView.AllowSwiping = (bool)newValue;
                         });

        /// <summary>
        /// Group descriptor property.
        /// </summary>
        public static readonly BindableProperty GroupDescriptorProperty = BindableProperty.Create(nameof(GroupDescriptor), typeof(IGroupDescriptor), typeof(InfiniteListView), null, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                         {
                             // The old descriptor is converted again and that result is what gets
                             // removed. If the list view has no DataSource yet, the
                             // null-conditional skips the removal, and nothing is done when the
                             // conversion does not yield a GroupDescriptor.
                             if (oldValue is IGroupDescriptor oldGroupDescriptor && oldGroupDescriptor.ConvertToSyncFusion() is GroupDescriptor syncFusionGroupDescriptor)
                             {
                                 ((InfiniteListView)bindable).m_listView.DataSource?.GroupDescriptors.Remove(syncFusionGroupDescriptor);
                             }

                             // A new descriptor is added only when it converts to a
                             // GroupDescriptor. A null new value therefore leaves the list
                             // ungrouped once the old descriptor is gone. This callback works on
                             // the list view's DataSource, while sorting and RefreshGrouping work
                             // on m_dataSource.
                             if (newValue is IGroupDescriptor newGroupDescriptor && newGroupDescriptor.ConvertToSyncFusion() is GroupDescriptor syncFusionGroupDescriptor1)
                             {
                                 ((InfiniteListView)bindable).m_listView.DataSource?.GroupDescriptors.Add(syncFusionGroupDescriptor1);
                             }
                         });

        /// <summary>
        /// Height mode property.
        /// </summary>
        public static readonly BindableProperty HeightModeProperty = BindableProperty.Create(nameof(HeightMode), typeof(HeightMode), typeof(InfiniteListView), HeightMode.Dynamic, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                         {
                             ((InfiniteListView)bindable).m_listView.AutoFitMode = ((HeightMode)newValue).ConvertToSyncFusion();
                         });

        /// <summary>
        /// Load more command property.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(InfiniteListView), null, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                        {
                            // The bindable is always this control type, because the property is
                            // registered with typeof(InfiniteListView) as its owner.
                            InfiniteListView infiniteListView = (InfiniteListView)bindable;

                            // Both the old and new values are passed, so the CanExecuteChanged
                            // subscription can move from the old command to the new one.
                            infiniteListView.OnLoadMoreCommandChanged((ICommand)oldValue, (ICommand)newValue);
                        });

        /// <summary>
        /// Item tapped command property.
        /// </summary>
        public static readonly BindableProperty ItemTappedCommandProperty = BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand<object>), typeof(InfiniteListView), null, BindingMode.OneWay);

        /// <summary>
        /// Item hold command property.
        /// </summary>
        public static readonly BindableProperty ItemHoldCommandProperty = BindableProperty.Create(nameof(ItemHoldCommand), typeof(ICommand<object>), typeof(InfiniteListView), null, BindingMode.OneWay);

        /// <summary>
        /// Scrollable property.
        /// </summary>
        public static readonly BindableProperty ScrollableProperty = BindableProperty.Create(nameof(Scrollable), typeof(IScrollable), typeof(InfiniteListView), null, BindingMode.OneWayToSource);

        /// <summary>
        /// Filter property.
        /// </summary>
        public static readonly BindableProperty FilterProperty = BindableProperty.Create(nameof(Filter), typeof(Predicate<object>), typeof(InfiniteListView), null, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                        {
                            ((InfiniteListView)bindable).OnFilterPropertyChanged((Predicate<object>)newValue);
                        });

        /// <summary>
        /// Refresh filter command property.
        /// </summary>
        public static readonly BindableProperty RefreshFilterCommandProperty = BindableProperty.Create(nameof(RefreshFilterCommand), typeof(ICommand), typeof(InfiniteListView), null, BindingMode.OneWayToSource);


        /// <summary>
        /// Search bar placeholder text property.
        /// </summary>
        public static readonly BindableProperty SearchBarPlaceholderTextProperty = BindableProperty.Create(nameof(SearchBarPlaceholderText), typeof(string), typeof(InfiniteListView), null, BindingMode.OneWay);

        /// <summary>
        /// Search bar style property.
        /// </summary>
        public static readonly BindableProperty SearchBarStyleProperty = BindableProperty.Create(nameof(SearchBarStyle), typeof(Style), typeof(InfiniteListView), null, BindingMode.OneWay);

        /// <summary>
        /// Search filter text changed command property.
        /// </summary>
        public static readonly BindableProperty SearchFilterTextChangedCommandProperty = BindableProperty.Create(nameof(SearchFilterTextChangedCommand), typeof(ICommand<string>), typeof(InfiniteListView), null, BindingMode.OneWay);

        /// <summary>
        /// Search filter command property.
        /// </summary>
        public static readonly BindableProperty SearchFilterCommandProperty = BindableProperty.Create(nameof(SearchFilterCommand), typeof(ICommand<string>), typeof(InfiniteListView), null, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                // The cast holds because the property's declaring type is InfiniteListView.
                InfiniteListView infiniteListView = (InfiniteListView)bindable;
                // Only the new command is needed, because the search bar keeps just one command
                // and assigning it replaces the old one.
                infiniteListView.OnSearchFilterCommandChanged((ICommand<string>)newValue);
            });

        /// <summary>
        /// Is search bar visible property.
        /// </summary>
        public static readonly BindableProperty IsSearchBarVisibleProperty = BindableProperty.Create(nameof(IsSearchBarVisible), typeof(bool), typeof(InfiniteListView), false, BindingMode.OneWay);

        /// <summary>
        /// Sort descriptor.
        /// </summary>
        public static readonly BindableProperty SortDescriptorProperty = BindableProperty.Create(nameof(SortDescriptor), typeof(ISortDescriptor), typeof(InfiniteListView), null, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                        {
                            // The cast holds because the property's owner type is
                            // InfiniteListView.
                            InfiniteListView infiniteListView = (InfiniteListView)bindable;

                            // Only the new descriptor is passed. OnSortDescriptorChanged decides
                            // from the data source's current list what to add, drop or clear.
                            infiniteListView.OnSortDescriptorChanged((ISortDescriptor)newValue);
                        });

        /// <summary>
        /// Live data update mode property.
        /// </summary>
        public static readonly BindableProperty LiveDataUpdateModeProperty = BindableProperty.Create(nameof(LiveDataUpdateMode), typeof(bool), typeof(InfiniteListView), true, BindingMode.OneWay,
                        propertyChanged: (bindable, oldValue, newValue) =>
                        {
                            ((InfiniteListView)bindable).m_dataSource.LiveDataUpdateMode = (bool)newValue ? Syncfusion.Maui.DataSource.LiveDataUpdateMode.AllowDataShaping : Syncfusion.Maui.DataSource.LiveDataUpdateMode.Default;
                        });

        /// <summary>
        /// Whether the view has been disposed.
        /// </summary>
        private bool m_isDisposed;
        /// <summary>
        /// Last known can-execute state of the load more command.
        /// </summary>
        private bool m_loadMoreCommandCanExecute;
        #endregion

        /// <summary>
        /// Builds the list from the XAML, hands this control out as the scrollable and the filter
        /// refresh as a command, and hooks the list view and search bar events that Dispose unhooks.
        /// </summary>
        public InfiniteListView()
        {
            // Must run before the following lines, because it loads the named elements m_listView,
            // m_searchBar and m_dataSource that they use.
            InitializeComponent();
            // Scrollable binds OneWayToSource, so this assignment pushes the control itself to
            // whatever the property is bound to, letting that side call ScrollTo.
            Scrollable = this;
            // Also pushed to the binding target, because the property is OneWayToSource. Executing
            // it re-applies the current Filter predicate without changing it.
            RefreshFilterCommand = new GalriRa.UI.Input.Command(() => m_dataSource.RefreshFilter());
            // Each subscription here has a matching removal in Dispose(bool), so adding a handler
            // means adding its removal there as well.
            m_listView.ItemTapped += m_listView_ItemTapped;
            m_listView.ItemLongPress += m_listView_ItemHolding;
            m_listView.SwipeStarting += m_listView_SwipeStarted;
            m_listView.SwipeEnded += m_listView_SwipeEnded;
            m_listView.Swiping += m_listView_Swiping;
            m_listView.SwipeReset += m_listView_SwipeReset;
            // Search text changes are forwarded to SearchFilterTextChangedCommand, one call per
            // change.
            m_searchBar.TextChanged += m_searchBar_TextChanged;
        }

        #region IDisposable

        /// <inheritdoc/>
        public void Dispose()
        {
            // Runs the managed cleanup path, where disposing is true.
            Dispose(true);
            // Tells the runtime that this instance needs no finalization after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        protected virtual void Dispose(bool disposing)
        {
            // A call with disposing false does nothing. A second call with true finds m_isDisposed
            // set and also returns without touching any handler.
            if (disposing && !m_isDisposed)
            {
                // The flag is set before the handlers are removed, so it is already recorded when
                // the unsubscriptions run.
                m_isDisposed = true;
                m_listView.ItemTapped -= m_listView_ItemTapped;
                m_listView.ItemLongPress -= m_listView_ItemHolding;
                m_listView.SwipeStarting -= m_listView_SwipeStarted;
                m_listView.SwipeEnded -= m_listView_SwipeEnded;
                m_listView.Swiping -= m_listView_Swiping;
                m_listView.SwipeReset -= m_listView_SwipeReset;
                m_searchBar.TextChanged -= m_searchBar_TextChanged;
                // Only the current command can still be subscribed, because
                // OnLoadMoreCommandChanged unsubscribes each command it replaces.
                if (LoadMoreCommand is ICommand loadMoreCommand)
                {
                    loadMoreCommand.CanExecuteChanged -= LoadCommand_CanExecuteChanged;
                }
            }
        }
        #endregion
        #region ISwipeable
        /// <inheritdoc/>
        public event EventHandler<SwipeStartedEventArgs>? SwipeStarted;

        /// <inheritdoc/>
        public event EventHandler<SwipingEventArgs>? Swiping;

        /// <inheritdoc/>
        public event EventHandler<SwipeEndedEventArgs>? SwipeEnded;

        /// <inheritdoc/>
        public event EventHandler<ResetSwipeEventArgs>? SwipeReset;

        /// <inheritdoc/>
        public void ResetSwipe(bool animate = false)
        {
            // The animate flag is passed straight through to the list view's reset.
            m_listView.ResetSwipeItem(animate);
        }

        /// <inheritdoc/>
        public void SwipeItem(object item, double offset)
        {
            // A null item throws here, before the list view is reached.
            item.ThrowIfNull(nameof(item));

            // The offset is handed over unchanged, with no range check at this level.
            m_listView.SwipeItem(item, offset);
        }
        #endregion
        #region IScrollable
        /// <inheritdoc/>
        public void ScrollTo(object item, ScrollToPosition scrollToPosition, bool animate = true)
        {
            // A null item throws before any scrolling is attempted.
            item.ThrowIfNull(nameof(item));

            // The position is mapped to the MAUI enum by ToMauiScrollToPosition. The third
            // argument gets the negation of animate, so animate true passes false and animate
            // false passes true.
            m_listView.ScrollTo(item, scrollToPosition.ToMauiScrollToPosition(), !animate);
        }
        #endregion
        #region Properties
        /// <inheritdoc />
        public object ItemsSource
        {
            // Setting this property goes through the change callback, which assigns the same
            // object to the list view's ItemsSource.
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <inheritdoc />
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <inheritdoc />
        public DataTemplate LeftSwipeTemplate
        {
            get => (DataTemplate)GetValue(LeftSwipeTemplateProperty);
            set => SetValue(LeftSwipeTemplateProperty, value);
        }

        /// <inheritdoc />
        public DataTemplate RightSwipeTemplate
        {
            get => (DataTemplate)GetValue(RightSwipeTemplateProperty);
            set => SetValue(RightSwipeTemplateProperty, value);
        }

        /// <inheritdoc />
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        /// <inheritdoc />
        public bool AllowSwiping
        {
            get => (bool)GetValue(AllowSwipingProperty);
            set => SetValue(AllowSwipingProperty, value);
        }

        /// <inheritdoc />
        public IGroupDescriptor GroupDescriptor
        {
            // Reading this returns the descriptor that was set, not the converted one held by the
            // data source.
            get => (IGroupDescriptor)GetValue(GroupDescriptorProperty);
            set => SetValue(GroupDescriptorProperty, value);
        }

        /// <inheritdoc/>
        public HeightMode HeightMode
        {
            get => (HeightMode)GetValue(HeightModeProperty);
            set => SetValue(HeightModeProperty, value);
        }

        /// <inheritdoc />
        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        /// <inheritdoc />
        public ICommand<object> ItemTappedCommand
        {
            get => (ICommand<object>)GetValue(ItemTappedCommandProperty);
            set => SetValue(ItemTappedCommandProperty, value);
        }

        /// <inheritdoc />
        public ICommand<object> ItemHoldCommand
        {
            get => (ICommand<object>)GetValue(ItemHoldCommandProperty);
            set => SetValue(ItemHoldCommandProperty, value);
        }

        /// <inheritdoc />
        public IScrollable Scrollable
        {
            get => (IScrollable)GetValue(ScrollableProperty);
            // The setter is private, and only the constructor assigns it, with this control.
            private set => SetValue(ScrollableProperty, value);
        }

        /// <inheritdoc />
        public Predicate<object> Filter
        {
            // The getter returns the stored predicate. The data source only receives it through
            // OnFilterPropertyChanged.
            get => (Predicate<object>)GetValue(FilterProperty);
            set => SetValue(FilterProperty, value);
        }

        /// <inheritdoc />
        public ICommand RefreshFilterCommand
        {
            get => (ICommand)GetValue(RefreshFilterCommandProperty);
            // The setter is private, and the constructor assigns it exactly once.
            private set => SetValue(RefreshFilterCommandProperty, value);
        }

        /// <inheritdoc />
        public string SearchBarPlaceholderText
        {
            get => (string)GetValue(SearchBarPlaceholderTextProperty);
            set => SetValue(SearchBarPlaceholderTextProperty, value);
        }

        /// <inheritdoc />
        public Style SearchBarStyle
        {
            get => (Style)GetValue(SearchBarStyleProperty);
            set => SetValue(SearchBarStyleProperty, value);
        }

        /// <inheritdoc />
        public ICommand<string> SearchFilterTextChangedCommand
        {
            get => (ICommand<string>)GetValue(SearchFilterTextChangedCommandProperty);
            set => SetValue(SearchFilterTextChangedCommandProperty, value);
        }

        /// <inheritdoc />
        public ICommand<string> SearchFilterCommand
        {
            get => (ICommand<string>)GetValue(SearchFilterCommandProperty);
            set => SetValue(SearchFilterCommandProperty, value);
        }


        /// <inheritdoc />
        public bool IsSearchBarVisible
        {
            // This property has no change callback, so any effect on the search bar comes from
            // bindings outside this class.
            get => (bool)GetValue(IsSearchBarVisibleProperty);
            set => SetValue(IsSearchBarVisibleProperty, value);
        }

        /// <inheritdoc/>
        public ISortDescriptor SortDescriptor
        {
            get => (ISortDescriptor)GetValue(SortDescriptorProperty);
            set => SetValue(SortDescriptorProperty, value);
        }

        /// <inheritdoc/>
        public bool LiveDataUpdateMode
        {
            get => (bool)GetValue(LiveDataUpdateModeProperty);
            set => SetValue(LiveDataUpdateModeProperty, value);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Keeps exactly one load more command subscribed: it detaches the old one, hands the new
        /// one to the list view, records the new one's can-execute state and then subscribes to it.
        /// </summary>
        private void OnLoadMoreCommandChanged(ICommand? oldCommand, ICommand? newCommand)
        {
            if (oldCommand is not null)
            {
                // Detaching the old command stops its later CanExecuteChanged events from
                // triggering loads through this control.
                oldCommand.CanExecuteChanged -= LoadCommand_CanExecuteChanged;
            }

            // A null new command is passed to the list view as well, which removes the list's
            // command.
            m_listView.LoadMoreCommand = newCommand;

            if (newCommand is not null)
            {
                // The snapshot is taken before subscribing, so the first change event is compared
                // with the command's real starting state. For example, starting false, a later
                // change to true counts as a flip.
                m_loadMoreCommandCanExecute = newCommand.CanExecute(null);
                newCommand.CanExecuteChanged += LoadCommand_CanExecuteChanged;
            }
        }

        /// <summary>
        /// Runs the load more command whenever its CanExecute result flips from false to true while
        /// ItemsSource is an ICollection. For example, with the stored state false and CanExecute
        /// now true, the state becomes true and Execute(null) runs. A repeat event while it is
        /// still true does nothing, and a change to false only updates the state.
        /// </summary>
        private void LoadCommand_CanExecuteChanged(object? sender, EventArgs e)
        {
            if (sender is null)
            {
                // Events without a sender are ignored, because there is no command to query.
                return;
            }

            // The sender is expected to be the subscribed command. A sender of any other type
            // throws InvalidCastException on this cast.
            ICommand command = (ICommand)sender;

            // When ItemsSource is not an ICollection, the stored can-execute state is not
            // refreshed either, so it may differ from the command's state by the time the check
            // applies again.
            if (ItemsSource is ICollection)
            {
                bool canExecute = command.CanExecute(null);

                // Comparing with the stored value makes repeated events with the same result cause
                // no extra Execute calls.
                if (m_loadMoreCommandCanExecute != canExecute)
                {
                    m_loadMoreCommandCanExecute = canExecute;

                    if (canExecute)
                    {
                        // Execute receives null, the same argument that CanExecute was checked
                        // with.
                        command.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// A long press on an item runs ItemHoldCommand with the pressed data item, if that command
        /// accepts it.
        /// </summary>
        internal void m_listView_ItemHolding(object sender, ItemLongPressEventArgs e)
        {
            TryExecute(e.DataItem, ItemHoldCommand);
        }

        /// <summary>
        /// A tap on an item runs ItemTappedCommand with the tapped data item, through the same
        /// guard as a hold.
        /// </summary>
        internal void m_listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            TryExecute(e.DataItem, ItemTappedCommand);
        }

        /// <summary>
        /// Converts the list view's swipe-starting event into this control's SwipeStarted event,
        /// with the direction mapped by ToUISwipeDirection.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void m_listView_SwipeStarted(object? sender, SwipeStartingEventArgs e)
        {
            // A swipe with no data item is not reported, so subscribers always get a non-null
            // item.
            if (e.DataItem is null)
            {
                return;
            }

            // The sender is this control, not the inner list view, so subscribers never see the
            // wrapped control.
            SwipeStarted?.Invoke(this, new SwipeStartedEventArgs(e.Index, e.DataItem, e.Direction.ToUISwipeDirection()));
        }

        /// <summary>
        /// Re-raises each swiping step with its index, item, current offset and mapped direction.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void m_listView_Swiping(object? sender, Syncfusion.Maui.ListView.SwipingEventArgs e)
        {
            // Steps with no data item are dropped, the same rule as for the other swipe events.
            if (e.DataItem is null)
            {
                return;
            }


            Swiping?.Invoke(this, new SwipingEventArgs(e.Index, e.DataItem, e.Offset, e.Direction.ToUISwipeDirection()));
        }

        /// <summary>
        /// Reports the end of a swipe with the final offset and mapped direction, under the same
        /// null-item rule.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void m_listView_SwipeEnded(object? sender, Syncfusion.Maui.ListView.SwipeEndedEventArgs e)
        {
            if (e.DataItem is null)
            {
                return;
            }

            SwipeEnded?.Invoke(this, new SwipeEndedEventArgs(e.Index, e.DataItem, e.Offset, e.Direction.ToUISwipeDirection()));
        }

        /// <summary>
        /// Reports a swipe reset, and the list view's OffSet value becomes the offset argument.
        /// This event carries no direction.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void m_listView_SwipeReset(object? sender, Syncfusion.Maui.ListView.ResetSwipeEventArgs e)
        {
            // Resets with no data item are not forwarded.
            if (e.DataItem is null)
            {
                return;
            }

            SwipeReset?.Invoke(this, new ResetSwipeEventArgs(e.Index, e.DataItem, e.OffSet));
        }

        /// <summary>
        /// Runs a command on an item only when both are non-null and CanExecute accepts the item.
        /// Otherwise nothing happens and no exception is thrown.
        /// </summary>
        private static void TryExecute(object item, ICommand<object> command)
        {
            if (item is not null && command is not null && command.CanExecute(item))
            {
                command.Execute(item);
            }
        }

        /// <summary>
        /// Assigns the predicate to the data source, including null, and then re-applies filtering.
        /// </summary>
        private void OnFilterPropertyChanged(Predicate<object> newValue)
        {
            m_dataSource.Filter = newValue;
            // Called right after the assignment, so the new predicate is applied to the items
            // already loaded.
            m_dataSource.RefreshFilter();
        }

        /// <summary>
        /// Forwards every text change to SearchFilterTextChangedCommand. Typing three characters
        /// gives three calls, each with the full current text.
        /// </summary>
        internal void m_searchBar_TextChanged(object? sender, TextChangedEventArgs e)
        {
            // CanExecute receives the same new text, which may be null or empty, that Execute
            // would receive.
            if (SearchFilterTextChangedCommand is ICommand<string> command && command.CanExecute(e.NewTextValue))
            {
                command.Execute(e.NewTextValue);
            }
        }

        /// <summary>
        /// The search bar itself runs this command when a search is submitted, so this control only
        /// needs to store it.
        /// </summary>
        private void OnSearchFilterCommandChanged(ICommand<string> newValue)
        {
            m_searchBar.SearchCommand = newValue;
        }

        /// <summary>
        /// Keeps at most one sort descriptor on the data source. For example, with [A] and a new B,
        /// the list becomes [A, B], then A at index 0 is removed, leaving [B]. Setting null clears
        /// all sorting. A non-null descriptor that is not an INativeSortDescriptor leaves sorting
        /// unchanged but still refreshes grouping.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void OnSortDescriptorChanged(ISortDescriptor sortDescriptor)
        {
            if (sortDescriptor is INativeSortDescriptor nativeSortDescriptor)
            {
                // The new descriptor is added before the old one is removed, so the list is never
                // empty during a replacement.
                m_dataSource.SortDescriptors.Add(nativeSortDescriptor.SyncFusionSortDescriptor);

                if (m_dataSource.SortDescriptors.Count > 1)
                {
                    // Index 0 holds the older descriptor, because the new one was appended at the
                    // end.
                    m_dataSource.SortDescriptors.RemoveAt(0);
                }
            }
            else if (sortDescriptor is null)
            {
                m_dataSource.SortDescriptors.Clear();
            }

            // Grouping is refreshed after every sort change, including a clear.
            RefreshGrouping();
        }

        /// <summary>
        /// Removes and re-adds the first group descriptor so the data source processes grouping
        /// again. Any descriptors after the first are dropped, so [G1, G2] becomes [G1], and an
        /// empty list is left unchanged.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void RefreshGrouping()
        {
            // FirstOrDefault returns null when there are no group descriptors, and then nothing is
            // changed.
            GroupDescriptor? groupDescriptor = m_dataSource.GroupDescriptors.FirstOrDefault();

            if (groupDescriptor is not null)
            {
                // The list is cleared before the descriptor is re-added, so it ends with exactly
                // one entry.
                m_dataSource.GroupDescriptors.Clear();
                m_dataSource.GroupDescriptors.Add(groupDescriptor);
            }
        }
        #endregion
    }
}
