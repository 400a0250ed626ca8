using Qualefen.Input;
using Qualefen.TimeRegions;
using System;
using System.Collections.Generic;
using System.Linq;
using Qualefen;
using Qualefen.Data;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using GalriRa.UI.Calculators;
using GalriRa.UI.Converters;
using GalriRa.UI.Scrolling;
using ScrollToPosition = Microsoft.Maui.Controls.ScrollToPosition;
using Qualefen.Extensions;
using Qualefen.Threading;
using System.Globalization;


namespace GalriRa.UI.Controls;

/// <summary>
/// <see cref="ContentView"/> derived class to view <see cref="IEnumerable{T}"/> of <see cref="IWeightedTimeRegion"/>s.
/// </summary>
[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]public partial class TimeRegionCollectionView : ContentView, IScrollToSelected, IDisposable
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TimeRegionCollectionView"/> class.
    /// </summary>
    public TimeRegionCollectionView() : this(UIModule.DependencyService?.Resolve<IDispatcher>())
    {
        // The width estimates measure, once, the texts TimeSpanToStringConverter gives for each
        // length of region.
        if (EstimatedDefaultWeightedTimeRegionWidth is null && UIModule.DependencyService?.Resolve<ITextRenderSizeCalculator>() is { } calculator)
        {
            EstimatedDaysWeightedTimeRegionWidth = new(() => CalculateEstimatedWeightedTimeRegionWidth(calculator, TimeSpanToStringConverter.DaysFormat));
            EstimatedHoursWeightedTimeRegionWidth = new(() => CalculateEstimatedWeightedTimeRegionWidth(calculator, TimeSpanToStringConverter.HoursFormat));
            EstimatedDefaultWeightedTimeRegionWidth = new(() => CalculateEstimatedWeightedTimeRegionWidth(calculator, TimeSpanToStringConverter.DefaultFormat));
        }

        // The SelectionChanged handler can only be attached after InitializeComponent has created
        // m_collectionView.
        InitializeComponent();

        m_collectionView.SelectionChanged += m_collectionView_SelectionChanged;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TimeRegionCollectionView"/> class.
    /// </summary>
    internal TimeRegionCollectionView(IDispatcher dispatcher)
    {
        // The public constructor resolves the dispatcher from UIModule.DependencyService. If that
        // is null, this throws before the XAML is ever loaded.
        m_dispatcher = dispatcher.ThrowIfNull(nameof(dispatcher));
    }

    #endregion Constructors

    #region IDisposable

    /// <inheritdoc/>
    public void Dispose()
    {
        // Do not remove. Just change protected void Dispose( bool disposing ).
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc cref="Dispose()"/>
    /// <param name="disposing">
    /// The implementing method only clean up managed, i.e. .NET, resources if this parameter is <see langword="true"/>.
    /// When called from the finalizer, i.e. if called from protected !<see cref="Dispose()"/>, this parameter will be <see langword="false"/>.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
        // The non-short-circuit & is fine here because both operands are plain bools. Only the
        // first Dispose(true) call detaches the handler.
        if (!m_disposed & disposing)
        {
            m_disposed = true;

            if (m_collectionView is not null)
            {
                m_collectionView.SelectionChanged -= m_collectionView_SelectionChanged;
            }
        }
    }

    #endregion IDisposable

    #region Properties

    /// <summary>
    /// These are static and shared by every instance. They must be set before layout for the width
    /// estimate to mean anything; while they are null, each region counts as -1.
    /// </summary>
    internal static Lazy<double> EstimatedDaysWeightedTimeRegionWidth { get; set; }
    internal static Lazy<double> EstimatedHoursWeightedTimeRegionWidth { get; set; }
    internal static Lazy<double> EstimatedDefaultWeightedTimeRegionWidth { get; set; }

    #endregion Properties

    #region Methods

    internal static double CalculateEstimatedWeightedTimeRegionWidth(ITextRenderSizeCalculator textRenderSizeCalculator, string formatString)
    {
        // Measures the text of TimeSpan.Zero in the given format, so the estimate depends on the
        // format's layout and the current culture, not on any real duration. The fixed horizontal
        // padding is added on top.
        return textRenderSizeCalculator.CalculateWidth(TimeSpan.Zero.ToString(formatString, CultureInfo.CurrentCulture), s_fontSize.Value, FontAttributes.None, s_totalHorizontalPadding);
    }

    #endregion Methods

    #region Bindable Properties

    /// <summary>
    /// Identifies the <see cref="TimeRegions"/> bindable property.
    /// </summary>
    public static readonly BindableProperty TimeRegionsProperty =
        BindableProperty.Create(nameof(TimeRegions),
                                typeof(IEnumerable<IWeightedTimeRegion>),
                                typeof(TimeRegionCollectionView),
                                propertyChanged: (bindable, oldValue, newValue) => ((TimeRegionCollectionView)bindable).OnTimeRegionsChanged(newValue as IEnumerable<IWeightedTimeRegion>));

    /// <summary>
    /// The <see cref="IEnumerable{T}"/> of <see cref="IWeightedTimeRegion"/>s to be viewed.
    /// </summary>
    public IEnumerable<IWeightedTimeRegion> TimeRegions
    {
        get => (IEnumerable<IWeightedTimeRegion>)GetValue(TimeRegionsProperty);
        set => SetValue(TimeRegionsProperty, value);
    }

    /// <summary>
    /// Identifies the <see cref="SelectedTimeRegion"/> bindable property.
    /// </summary>
    public static readonly BindableProperty SelectedTimeRegionProperty =
        BindableProperty.Create(nameof(SelectedTimeRegion),
                                typeof(IWeightedTimeRegion),
                                typeof(TimeRegionCollectionView));

    /// <summary>
    /// The selected <see cref="IWeightedTimeRegion"/>.
    /// </summary>
    public IWeightedTimeRegion SelectedTimeRegion
    {
        get => (IWeightedTimeRegion)GetValue(SelectedTimeRegionProperty);
        set => SetValue(SelectedTimeRegionProperty, value);
    }

    /// <summary>
    /// Identifies the <see cref="SelectedTimeRegionChangedCommand"/> bindable property.
    /// </summary>
    public static readonly BindableProperty SelectedTimeRegionChangedCommandProperty =
        BindableProperty.Create(nameof(SelectedTimeRegionChangedCommand),
                                typeof(ICommand<IWeightedTimeRegion>),
                                typeof(TimeRegionCollectionView));

    /// <summary>
    /// The command triggered when <see cref="SelectedTimeRegion"/> changes.
    /// </summary>
    public ICommand<IWeightedTimeRegion> SelectedTimeRegionChangedCommand
    {
        get => (ICommand<IWeightedTimeRegion>)GetValue(SelectedTimeRegionChangedCommandProperty);
        set => SetValue(SelectedTimeRegionChangedCommandProperty, value);
    }

    /// <summary>
    /// Identifies the <see cref="TimeRegionStyle"/> bindable property.
    /// </summary>
    public static readonly BindableProperty TimeRegionStyleProperty =
        BindableProperty.Create(nameof(TimeRegionStyle),
                                typeof(Style),
                                typeof(TimeRegionCollectionView));

    /// <summary>
    /// The <see cref="Style"/> to use for each viewed <see cref="IWeightedTimeRegion"/>.
    /// </summary>
    public Style TimeRegionStyle
    {
        get => (Style)GetValue(TimeRegionStyleProperty);
        set => SetValue(TimeRegionStyleProperty, value);
    }

    #endregion Bindable Properties

    #region IScrollToSelected

    /// <inheritdoc/>
    public void ScrollToSelectedItem()
    {
        m_dispatcher.CallOrInvoke(() =>
        {
            var selectedTimeRegion = SelectedTimeRegion;
            var timeRegions = TimeRegions;

            // Scrolls only to an item that is in the current list. This also covers a null
            // selection, as long as the list holds no null entries.
            if (timeRegions is not null && timeRegions.Contains(selectedTimeRegion))
            {
                try
                {
                    m_collectionView.ScrollTo(selectedTimeRegion, position: ScrollToPosition.Center, animate: true);
                }
                catch (Exception)
                {
                    // Scrolling is best effort only.
                }
            }
        });
    }

    #endregion IScrollToSelected

    #region Overrides

    /// <inheritdoc/>
    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // The layout is picked again on every size change, because whether the regions fit depends
        // on the current width.
        SelectLayout(TimeRegions);
    }

    #endregion Overrides

    #region Event Handlers

    private void OnTimeRegionsChanged(IEnumerable<IWeightedTimeRegion> newTimeRegions)
    {
        var width = Width;

        // Width stays -1 until the control has been given a size. In that case OnSizeAllocated
        // picks the layout later, so it is skipped here.
        if (width != s_unknownWidth)
        {
            SelectLayout(newTimeRegions);
        }
    }

    private void SelectLayout(IEnumerable<IWeightedTimeRegion> timeRegions)
    {
        // If timeRegions is null, both flags stay false and both views are hidden.
        bool isCollectionViewVisible = false;
        bool isFlexLayoutVisible = false;

        if (timeRegions is not null)
        {
            // Because the TimeRegions are not in the view hierarchy when this event handler is called, 
            // Height and Width are both -1.
            double estimatedWidth = timeRegions.Sum(r => DetermineEstimatedWeightedTimeRegionWidth(r.TimeRegion.Duration));

            // The comparison is strict, so a total exactly equal to Width picks the scrolling
            // list. The flexible row is shown only when every region fits with room to spare.
            if (estimatedWidth < Width)
            {
                isFlexLayoutVisible = true;
            }
            else
            {
                isCollectionViewVisible = true;
            }
        }

        // The two flags are worked out on the calling thread, but the visibility changes run
        // through the dispatcher. Each property is only set when its value actually changes, which
        // avoids extra layout passes.
        m_dispatcher.CallOrInvoke(() =>
        {
            if (isCollectionViewVisible != m_collectionView.IsVisible)
            {
                m_collectionView.IsVisible = isCollectionViewVisible;
            }

            if (m_flexLayout.IsVisible != isFlexLayoutVisible)
            {
                m_flexLayout.IsVisible = isFlexLayoutVisible;
                m_flexLayout.RedrawLayout(); // This seems to be needed for the FlexLayout sometimes disappears even when IsVisible is correctly set to true.
            }
        });
    }

    private void m_collectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var newTimeRegion = e.CurrentSelection.FirstOrDefault() as IWeightedTimeRegion;
        var oldTimeRegion = e.PreviousSelection.FirstOrDefault() as IWeightedTimeRegion;

        // The IsSelected flags are set on the region objects themselves. Clearing the old one
        // first and then setting the new one keeps at most one region flagged, as long as only
        // this handler changes the flags.
        if (oldTimeRegion is not null)
        {
            oldTimeRegion.IsSelected = false;
        }

        if (newTimeRegion is not null)
        {
            newTimeRegion.IsSelected = true;
        }

        var command = SelectedTimeRegionChangedCommand;

        if (command is not null)
        {
            // The new region may be null when the selection is cleared. The command still gets a
            // chance to run with null.
            if (command.CanExecute(newTimeRegion))
            {
                command.Execute(newTimeRegion);
            }
        }

        // Scrolling is queued on the dispatcher after the command has run. Any exception is
        // swallowed, so a failed scroll never undoes the selection.
        m_dispatcher.CallOrInvoke(() =>
        {
            if (newTimeRegion is not null)
            {
                try
                {
                    m_collectionView.ScrollTo(newTimeRegion, position: ScrollToPosition.Center, animate: true);
                }
                catch (Exception)
                {
                    // This should be able to be ignored because it rarely failes.
                }
            }
        });
    }

    private void TimeRegion_Tapped(object sender, EventArgs e)
    {
        if (sender is TimeRegion selected)
        {
            m_dispatcher.CallOrInvoke(() =>
            {
                // Taps come only from the flexible row, which has no selection of its own. The tap
                // is mapped back to its weighted region by matching TimeRegion, and the first
                // match wins. Setting SelectedTimeRegion updates the list's SelectedItem through
                // the two-way binding, which raises SelectionChanged.
                SelectedTimeRegion = TimeRegions?.FirstOrDefault(r => r.TimeRegion == selected.Region);
            });
        }
    }

    #endregion Event Handlers

    #region Methods

    private static double DetermineEstimatedWeightedTimeRegionWidth(TimeSpan duration)
    {
        double width;

        // Checks whole days first, then hours. Any duration under one hour, including zero or a
        // negative value, uses the default estimate.
        if (duration.Days > 0)
        {
            width = EstimatedDaysWeightedTimeRegionWidth?.Value ?? s_unknownWidth;
        }
        else if (duration.Hours > 0)
        {
            width = EstimatedHoursWeightedTimeRegionWidth?.Value ?? s_unknownWidth;
        }
        else
        {
            width = EstimatedDefaultWeightedTimeRegionWidth?.Value ?? s_unknownWidth;
        }

        return width;
    }

    #endregion Methods

    #region Member Variables

    private readonly IDispatcher m_dispatcher;
    private bool m_disposed;

    /// <summary>
    /// Created lazily so that the named font size is looked up on first use rather than when the
    /// type loads.
    /// </summary>
    private static readonly Lazy<double> s_fontSize = new(() => Device.GetNamedSize(NamedSize.Small, typeof(Label)));

    private const double s_totalHorizontalPadding = 10d;
    private const double s_unknownWidth = -1d;

    #endregion Member Variables
}
