/*
 * Shows the laps of a video as a list of tappable rows and keeps a single or multiple lap
 * selection in step with those rows. A row tap runs SetSelectedItemCommand, which changes
 * SelectedItem or SelectedItems according to SelectionMode and IsConsecutiveSelectionRequired.
 * Changing either property re-styles every tracked row through the visual states "Selected" and
 * "Normal". Rows are tracked as the list adds and removes its children, and each row restyles
 * itself when it loads, gets a new lap or has a property change.
 */
using GalriRa.Apex.Core.Configuration;
using GalriRa.Apex.Core.DataModels;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.Input;
using Qualefen.TimeRegions;
using Humanizer;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Controls;

/// <summary>
/// Control that presents the important lap splits within a video as a stylistic 'lap box' for a more elegant presentation.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class LapSelector : ContentView
{
	public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
		nameof(ItemsSource),
		typeof(IEnumerable<LapItem>),
		typeof(LapSelector),
		propertyChanged: OnItemsSourceChanged);

	/// <summary>
	/// Two-way by default, so a tap that changes the selection is written back to the bound source.
	/// </summary>
	public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
		nameof(SelectedItem),
		typeof(LapItem),
		typeof(LapSelector),
		defaultBindingMode: BindingMode.TwoWay,
		propertyChanged: OnSelectedItemChanged);

	/// <summary>
	/// The default value creator gives each instance its own empty list, so SelectedItems is not
	/// null until something sets it to null.
	/// </summary>
	public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(
		nameof(SelectedItems),
		typeof(IReadOnlyList<LapItem>),
		typeof(LapSelector),
		propertyChanged: OnSelectedItemsChanged,
		defaultValueCreator: _ => new List<LapItem>());

	public static readonly BindableProperty IsLapRegionVisibleProperty = BindableProperty.Create(
		nameof(IsLapRegionVisible),
		typeof(bool),
		typeof(LapSelector),
		true,
		propertyChanged: OnIsLapRegionVisibleChanged);

	public static readonly BindableProperty IsConsecutiveSelectionRequiredProperty = BindableProperty.Create(
		nameof(IsConsecutiveSelectionRequired),
		typeof(bool),
		typeof(LapSelector),
		true,
		propertyChanged: OnIsConsecutiveSelectionRequiredChanged);

	public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(
		nameof(SelectionMode),
		typeof(SelectionMode),
		typeof(LapSelector),
		SelectionMode.Single);

	public LapSelector()
	{
		InitializeComponent();

		Application.Current!.LoadApplicationTheme();

		// The command wraps SetSelectedItem, so every row tap goes through the selection rules
		// there.
		var factory = DependencyService.Resolve<ICommandFactory>();
		SetSelectedItemCommand = factory.Create<LapItem>(SetSelectedItem);

		// The rows are built in code: each row binds its lap and taps select it.
		lapItemsView.ItemTemplate = CreateLapItemTemplate();
	}

	public ICommand<LapItem> SetSelectedItemCommand { get; }

	public IEnumerable<LapItem>? ItemsSource
	{
		get => (IEnumerable<LapItem>?)GetValue(ItemsSourceProperty);
		set => SetValue(ItemsSourceProperty, value);
	}

	public LapItem? SelectedItem
	{
		get => (LapItem?)GetValue(SelectedItemProperty);
		set => SetValue(SelectedItemProperty, value);
	}

	public IReadOnlyList<LapItem>? SelectedItems
	{
		get => (IReadOnlyList<LapItem>?)GetValue(SelectedItemsProperty);
		set => SetValue(SelectedItemsProperty, value);
	}

	public bool IsLapRegionVisible
	{
		get => (bool)GetValue(IsLapRegionVisibleProperty);
		set => SetValue(IsLapRegionVisibleProperty, value);
	}

	/// <summary>
	/// When the <see cref="SelectionMode"/> is in <see cref="SelectionMode.Multiple"/> mode, require the selected items to be consecutive.
	/// </summary>
	/// <value>
	/// <c>true</c>, if the selected items must be consecutive; otherwise, <c>false</c>.
	/// </value>
	public bool IsConsecutiveSelectionRequired
	{
		get => (bool)GetValue(IsConsecutiveSelectionRequiredProperty);
		set => SetValue(IsConsecutiveSelectionRequiredProperty, value);
	}

	public SelectionMode SelectionMode
	{
		get => (SelectionMode)GetValue(SelectionModeProperty);
		set => SetValue(SelectionModeProperty, value);
	}

	/// <summary>
	/// Weak references let the tracked row views be collected even while they are still in this
	/// list, and every reader skips targets that are gone.
	/// </summary>
	private readonly List<WeakReference<VisualElement>> m_lapItemViews = new();

	/// <summary>
	/// Multiple mode with consecutive laps required, laps A B C D: with B and C selected, tapping C
	/// drops it because D is not selected, leaving B. Tapping D adds it because C is selected.
	/// Tapping A leaves the selection as it is because B is selected but A is not adjacent to it,
	/// and the selection has more than one lap.
	/// </summary>
	private void SetSelectedItem(LapItem i)
	{
		// A selected lap whose time region has zero duration is not deselected when it is tapped
		// again, in any mode.
		if (SelectedItem is { SourceTimeRegion.Duration.Ticks: 0 } && SelectedItem == i) return;
		switch (SelectionMode)
		{
			case SelectionMode.Single:
				// Tapping the selected lap again clears the selection; tapping another lap
				// replaces it.
				SelectedItem = SelectedItem == i ? null : i;
				break;
			case SelectionMode.Multiple:
				var itemList = ItemsSource!.AsReadOnlyList();
				var index = itemList.IndexOf(i);
				var previousIndex = index - 1;
				var nextIndex = index + 1;

				// Only a lap taken from a selection of two or more can be removed, so the last
				// selected lap never goes away in multiple mode.
				if (SelectedItems!.Contains(i) && SelectedItems!.Count > 1)
				{
					var unselect = !IsConsecutiveSelectionRequired;

					if (!unselect)
					{
						// The first and last laps can always be removed, as can a lap missing a
						// selected neighbour. Only interior laps with both neighbours selected
						// stay, which would otherwise split the range.
						if (index == 0 || index == itemList.Count - 1)
						{
							unselect = true;
						}
						if (previousIndex >= 0 && !SelectedItems!.Contains(itemList[previousIndex]))
						{
							unselect = true;
						}
						if (nextIndex < itemList.Count && !SelectedItems!.Contains(itemList[nextIndex]))
						{
							unselect = true;
						}
					}

					if (unselect)
					{
						SelectedItems = SelectedItems!.Where(item => item != i).ToList();
					}

					break;
				}

				// Without the consecutive rule any lap not yet selected is added; with it, only
				// into an empty selection or, below, next to a selected lap.
				var select = (!IsConsecutiveSelectionRequired || SelectedItems!.Count == 0) && !SelectedItems!.Contains(i);

				if (!select)
				{
					if (previousIndex >= 0 && SelectedItems!.Contains(itemList[previousIndex])) select = true;
					if (nextIndex < itemList.Count && SelectedItems!.Contains(itemList[nextIndex])) select = true;
				}

				if (select)
				{
					// Building and assigning a new list, rather than changing the current one,
					// makes this a new property value, so its change handler runs.
					var selectedItems = SelectedItems!.Select(item => item!).ToList();
					selectedItems.Add(i);
					SelectedItems = selectedItems;
					break;
				}

				// A non-adjacent tap with a single lap selected moves the selection to that lap;
				// with more than one selected it does nothing.
				if (SelectedItems!.Count == 1)
				{
					SelectedItems = new List<LapItem> { i };
				}
				break;
		}
	}

	private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var lapSelector = (LapSelector)bindable;
	}

	private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var lapSelector = (LapSelector)bindable;
		// Always update the visual state. Even if newValue == oldValue might be well the case after a player reset (selection does not change).
		lapSelector.UpdateSelectedItemsVisualState();
	}

	private static void OnSelectedItemsChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var lapSelector = (LapSelector)bindable;
		// Always update the visual state. Even if newValue == oldValue might be well the case after a player reset (selection does not change).
		lapSelector.UpdateSelectedItemsVisualState();
	}

	private static void OnIsLapRegionVisibleChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var lapSelector = (LapSelector)bindable;
	}

	private static void OnIsConsecutiveSelectionRequiredChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var lapSelector = (LapSelector)bindable;
	}

	/// <summary>
	/// A row is Selected if its lap is SelectedItem or in SelectedItems; every other live row,
	/// including one without a LapItem context, goes to Normal.
	/// </summary>
	private void UpdateSelectedItemsVisualState()
	{
		foreach (var weakReference in m_lapItemViews)
		{
			if (weakReference.TryGetTarget(out var visualElement))
			{
				if (visualElement.BindingContext is LapItem lapItem)
				{
					if (SelectedItem == lapItem || SelectedItems!.Contains(lapItem))
					{
						VisualStateManager.GoToState(visualElement, "Selected");
						continue;
					}
				}
				VisualStateManager.GoToState(visualElement, "Normal");
			}
		}
	}

	private void CollectionView_OnChildAdded(object sender, ElementEventArgs e)
	{
		if (e.Element is not VisualElement visualElement) return;

		// Each row is hooked to three events so its state can be reapplied on its own, and the
		// hooks are removed again in CollectionView_OnChildRemoved.
		m_lapItemViews.Add(new WeakReference<VisualElement>(visualElement));
		visualElement.BindingContextChanged += LapItemVisualElement_OnLoadedOrBindingContextChanged;
		visualElement.Loaded += LapItemVisualElement_OnLoadedOrBindingContextChanged;
		visualElement.PropertyChanged += LapItemVisualElement_OnPropertyChanged;
	}

	private void CollectionView_OnChildRemoved(object? sender, ElementEventArgs e)
	{
		var element = e.Element;
		if (element is not VisualElement visualElement) return;

		visualElement.BindingContextChanged -= LapItemVisualElement_OnLoadedOrBindingContextChanged;
		visualElement.Loaded -= LapItemVisualElement_OnLoadedOrBindingContextChanged;
		visualElement.PropertyChanged -= LapItemVisualElement_OnPropertyChanged;

		m_lapItemViews.RemoveAll(wr => wr.TryGetTarget(out var target) && target == visualElement);
	}

	/// <summary>
	/// Restyles just the sending row when it loads or is rebound to another lap, so a reused row
	/// does not keep the state of its previous lap.
	/// </summary>
	private void LapItemVisualElement_OnLoadedOrBindingContextChanged(object? sender, EventArgs e)
	{
		if (sender is VisualElement visualElement)
		{
			if (visualElement.BindingContext is LapItem lapItem)
			{
				if (lapItem == SelectedItem || SelectedItems!.Contains(lapItem))
				{
					VisualStateManager.GoToState(visualElement, "Selected");
					return;
				}
			}
			VisualStateManager.GoToState(visualElement, "Normal");
		}
	}

	private void LapItemVisualElement_OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		// IsEnabled here is this control's own value. When any row reports an IsEnabled change
		// while the control is enabled, all rows are set back to Selected or Normal.
		if (e.PropertyName == IsEnabledProperty.PropertyName && IsEnabled)
		{
			UpdateSelectedItemsVisualState();
		}
	}
}
