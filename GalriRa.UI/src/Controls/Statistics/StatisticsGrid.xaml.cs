/*
 * Builds a two-part statistics table from the bound statistics collection. A fixed left grid holds
 * row descriptors and a highlighted value column, and a horizontally scrolling grid holds one
 * column per lap or off-track time region. When Statistics changes, a loading label is shown, a
 * fresh token is taken from the shared cancellation synchronizer, and the grids are built inside
 * the task runner, then assigned to Content through the dispatcher. Row 0 of both grids holds
 * headers, row 1 holds lap times when ShowLapStatistics is set, and statistic rows follow. Most
 * value labels bind to the cell objects, so values and highlight state keep updating after the
 * build.
 */
using Microsoft.Maui.Graphics;
using Autofac.Features.OwnedInstances;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using Qualefen.TimeRegions;
using GalriRa.UI.Extensions;
using GalriRa.UI.Statistics;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Controls.Statistics;

/// <summary>
/// Represents the stats grids.
/// </summary>
public partial class StatisticsGrid : ContentView, IDisposable
{
    /// <summary>
    /// Identifies the Statistics bindable property.
    /// </summary>
    public static readonly BindableProperty StatisticsProperty = BindableProperty.Create(nameof(Statistics),
        typeof(IStatisticsCollection),
        typeof(StatisticsGrid),
        null,
        propertyChanged: OnStatisticsChanged);

    /// <summary>
    /// Identifies the LoadingText bindable property.
    /// </summary>
    public static readonly BindableProperty LoadingTextProperty = BindableProperty.Create(nameof(LoadingText),
        typeof(string),
        typeof(StatisticsGrid),
        GalriRa.UI.Resources.StatisticsGrid_Loading);

    /// <summary>
    /// Identifies the HighlightedColumnName bindable property.
    /// </summary>
    public static readonly BindableProperty HighlightedColumnNameProperty = BindableProperty.Create(nameof(HighlightedColumnName),
        typeof(string),
        typeof(StatisticsGrid),
        GalriRa.UI.Resources.StatisticsGrid_HighlightedColumnName_Default);

    /// <summary>
    /// Identifies the ShowLapStatistics bindable property.
    /// </summary>
    public static readonly BindableProperty ShowLapStatisticsProperty = BindableProperty.Create(nameof(ShowLapStatistics),
        typeof(bool),
        typeof(StatisticsGrid),
        false);

    /// <summary>
    /// Identifies the OffTrackTextColor bindable property.
    /// </summary>
    public static readonly BindableProperty OffTrackTextColorProperty = BindableProperty.Create(nameof(OffTrackTextColor),
        typeof(Color),
        typeof(StatisticsGrid),
        Colors.DarkGray);

    /// <summary>
    /// Identifies the OnTrackTextColor bindable property.
    /// </summary>
    public static readonly BindableProperty OnTrackTextColorProperty = BindableProperty.Create(nameof(OnTrackTextColor),
        typeof(Color),
        typeof(StatisticsGrid),
        Colors.Black);

    /// <summary>
    /// Runs the grid construction in InitializeAsync, passing the token obtained from the
    /// cancellation synchronizer.
    /// </summary>
    private readonly ITaskRunner m_taskRunner;
    /// <summary>
    /// Used to assign Content after a build, and by range labels to apply highlight changes raised
    /// by cell events.
    /// </summary>
    private readonly IDispatcher m_dispatcher;
    /// <summary>
    /// Created once in the constructor and disposed in Dispose; every InitializeAsync call awaits
    /// CancelAndCreateAsync on it and builds with the token it yields.
    /// </summary>
    private readonly Owned<ICancellationSynchronizer> m_cancellationSynchronizer;

    // Should match the fix grid
    private const int s_highlightColumn = 1;
    /// <summary>
    /// Keys into this control's own Resources dictionary, read each time a header is created.
    /// </summary>
    private const string s_statisticsHeaderStyle = "StatisticsHeaderStyle";
    private const string s_highlightedStatisticsHeaderStyle = "HighlightedStatisticsHeaderStyle";

    /// <summary>
    /// Makes Dispose idempotent, so the owned synchronizer is disposed at most once.
    /// </summary>
    private bool m_disposed;

    /// <summary>
    /// The factory is invoked exactly once here, so the control owns a single synchronizer for its
    /// lifetime; InitializeComponent runs only after all three fields are set.
    /// </summary>
    internal StatisticsGrid(ITaskRunner taskRunner,
        IDispatcher dispatcher,
        Func<Owned<ICancellationSynchronizer>> cancellationSynchronizerFactory)
    {
        m_taskRunner = taskRunner.ThrowIfNull(nameof(taskRunner));
        m_dispatcher = dispatcher.ThrowIfNull(nameof(dispatcher));
        // ThrowIfNull is applied to the factory before Invoke, so a missing factory is reported by
        // name rather than as a null dereference.
        m_cancellationSynchronizer = cancellationSynchronizerFactory.ThrowIfNull(nameof(cancellationSynchronizerFactory)).Invoke();

        InitializeComponent();
    }

    /// <summary>
    /// Resolves dependencies from UIModule.DependencyService; when that service is null, the
    /// null-conditional calls pass nulls, which the ThrowIfNull checks in the main constructor then
    /// receive.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public StatisticsGrid()
        : this(UIModule.DependencyService?.Resolve<ITaskRunner>(),
              UIModule.DependencyService?.Resolve<IDispatcher>(),
              UIModule.DependencyService?.Resolve<Func<Owned<ICancellationSynchronizer>>>())
    {
    }

    public void Dispose()
    {
        Dispose(true);
        
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the disposing path releases anything; there is no finalizer-side cleanup, which is why
    /// Dispose suppresses finalization.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposing || m_disposed) return;

        m_disposed = true;
        m_cancellationSynchronizer.Dispose();
    }

    /// <summary>
    /// Gets or sets the Statistics
    /// </summary>
    public IStatisticsCollection Statistics
    {
        get => (IStatisticsCollection)GetValue(StatisticsProperty);
        set => SetValue(StatisticsProperty, value);
    }

    /// <summary>
    /// Gets or sets the LoadingText
    /// </summary>
    public string? LoadingText
    {
        get => (string?)GetValue(LoadingTextProperty);
        set => SetValue(LoadingTextProperty, value);
    }

    /// <summary>
    /// Gets or sets the HighlightedColumnName
    /// </summary>
    public string? HighlightedColumnName
    {
        get => (string?)GetValue(HighlightedColumnNameProperty);
        set => SetValue(HighlightedColumnNameProperty, value);
    }

    /// <summary>
    /// Gets or sets the whether to show lap stats
    /// </summary>
    public bool ShowLapStatistics
    {
        get => (bool)GetValue(ShowLapStatisticsProperty);
        set => SetValue(ShowLapStatisticsProperty, value);
    }

    /// <summary>
    /// Gets or sets the text color
    /// </summary>
    public Color OffTrackTextColor
    {
        get => (Color)GetValue(OffTrackTextColorProperty);
        set => SetValue(OffTrackTextColorProperty, value);
    }

    /// <summary>
    /// Gets or sets the text color
    /// </summary>
    public Color OnTrackTextColor
    {
        get => (Color)GetValue(OnTrackTextColorProperty);
        set => SetValue(OnTrackTextColorProperty, value);
    }

    /// <summary>
    /// Runs on every Statistics change. It swaps in a loading label straight away and then awaits
    /// the rebuild, so the label stays visible until InitializeAsync assigns the new Content.
    /// ConfigureAwait(true) keeps the continuation on the captured context.
    /// </summary>
    private static async void OnStatisticsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is StatisticsGrid control)
        {
            control.Content = null;

            var loadingText = new Label { Text = control.LoadingText };
            control.Content = loadingText;

            // Applied as a dynamic resource, so the label follows later changes to that style
            // resource.
            loadingText.SetDynamicResource(VisualElement.StyleProperty, "SuppressedLabelStyle");

            await control.InitializeAsync(newValue).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Takes a token, builds both grids and the container inside the task runner, then publishes
    /// the result. Cancellation, thrown by the populate loops, is caught, and Content is still
    /// assigned afterwards.
    /// </summary>
    private async Task InitializeAsync(object newValue)
    {
        var cancellationSynchronizer = await m_cancellationSynchronizer.Value.CancelAndCreateAsync().ConfigureAwait(true);
        // Only the Token property of this object is used, both inside the build lambda and for
        // RunAsync itself.
        var cancellationTokenSource = cancellationSynchronizer;

        // Captured by the lambda and also assigned inside it. It therefore holds the built grid as
        // soon as CreateAndPopulateContainer returns, even if RunAsync afterwards reports
        // cancellation.
        Grid? container = null;
        try
        {
            container = await m_taskRunner.RunAsync(() =>
            {
                var (fixedGrid, scrollableGrid) = AddGrids();

                // When newValue is null or not a collection, the empty grids are still wrapped and
                // published, so the loading label is replaced by an empty layout.
                if (newValue is IStatisticsCollection statistics)
                {
                    Populate(statistics, scrollableGrid, fixedGrid, cancellationTokenSource.Token);
                }

                container = CreateAndPopulateContainer(fixedGrid, scrollableGrid);

                return container;
            }, cancellationTokenSource.Token).ConfigureAwait(true);
        }
        catch (OperationCanceledException)
        {
            // Swallow
        }

        // The container is attached while invisible and made visible only after the dispatcher
        // assignment has completed.
        if (container is not null)
        {
            container.IsVisible = false;
        }

        // ConfigureAwait(true) keeps the IsVisible change below on the captured UI context.
        await m_dispatcher.InvokeAsync(() => Content = container).ConfigureAwait(true);

        if (container is not null)
        {
            container.IsVisible = true;
        }
    }

    /// <summary>
    /// Column 0 takes the fixed grid at its natural width, and column 1 takes the remaining width,
    /// holding a horizontal ScrollView around the scrollable grid. Only the time-region columns
    /// therefore scroll sideways.
    /// </summary>
    private static Grid CreateAndPopulateContainer(Grid fixedGrid, Grid scrollableGrid)
    {
        var container = new Grid
        {
            ColumnDefinitions =
            {
                // Fixed section
                new() { Width = GridLength.Auto },
                
                // Scrollable section
                new() { Width = new GridLength(1d, GridUnitType.Star) }
            }
        };

        container.Add(fixedGrid, 0, 0);

        var scrollViewer = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = scrollableGrid };

        container.Add(scrollViewer, 1, 0);
        
        return container;
    }

    /// <summary>
    /// The fixed grid gets two auto columns: column 0 for descriptors and column 1 for highlighted
    /// values, matching s_highlightColumn. The scrollable grid starts with no columns, because
    /// PopulateTimeRegions adds one per displayed region. Zero spacing keeps rows of the two grids
    /// the same height.
    /// </summary>
    private static (Grid FixedGrid, Grid ScrollableGrid) AddGrids()
    {
        ColumnDefinition fixedColumn = new() { Width = GridLength.Auto };
        ColumnDefinition scrollableColumn = new() { Width = GridLength.Auto };

        Grid fixedGrid = new() { ColumnSpacing = 0d, RowSpacing = 0d };
        fixedGrid.ColumnDefinitions.Add(fixedColumn);
        fixedGrid.ColumnDefinitions.Add(scrollableColumn);

        Grid scrollableGrid = new() { ColumnSpacing = 0d, RowSpacing = 0d };

        return (fixedGrid, scrollableGrid);
    }

    private void Populate(IStatisticsCollection statistics, Grid scrollableGrid, Grid fixedGrid, CancellationToken cancellationToken)
    {
        // A collection with no rows adds nothing at all, not even headers. The time regions must
        // be populated first, because they add row 0 and the optional lap row that
        // PopulateStatisticRows' starting index assumes.
        if (statistics.Rows.Any())
        {
            PopulateTimeRegions(statistics.TimeRegions, scrollableGrid, fixedGrid, cancellationToken);

            PopulateStatisticRows(statistics.Rows, scrollableGrid, fixedGrid, cancellationToken);
        }
    }

    /// <summary>
    /// Adds the header row to both grids: one header per displayed region in the scrollable grid,
    /// and the highlighted header in the fixed grid. The lap-time row is added only when
    /// ShowLapStatistics is true.
    /// </summary>
    private void PopulateTimeRegions(ITimeRegionCollection timeRegions, Grid scrollableGrid, Grid fixedGrid, CancellationToken cancellationToken)
    {
        scrollableGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

        var currentColumn = 0;
        // The filter makes column numbers count displayed regions only. With five regions of which
        // the second and fourth are neither Lap nor OffTrack, the remaining three land in columns
        // 0, 1 and 2.
        foreach (var timeRegion in timeRegions.Where(t => ShouldDisplayTimeRegion(t)))
        {
            cancellationToken.ThrowIfCancellationRequested();

            scrollableGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            AddStatisticsHeader(timeRegion, currentColumn, scrollableGrid);

            currentColumn++;
        }

        // The fixed grid's header row is added here, so both grids end this method with the same
        // number of rows.
        fixedGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

        AddHighlightedStatisticsHeader(fixedGrid);

        if (ShowLapStatistics)
        {
            PopulateLapStatistics(timeRegions, scrollableGrid, fixedGrid, cancellationToken);
        }
    }

    /// <summary>
    /// Fills row 1 of both grids. The fixed grid gets the lap descriptor and the fastest lap time
    /// in the highlight column, and the scrollable grid gets one duration per displayed region,
    /// using the same filter and column order as the headers.
    /// </summary>
    private void PopulateLapStatistics(ITimeRegionCollection timeRegions, Grid scrollableGrid, Grid fixedGrid, CancellationToken cancellationToken)
    {
        RowDefinition fixedRowDefinition = new RowDefinition { Height = GridLength.Star };
        RowDefinition scrollableRowDefinition = new RowDefinition { Height = GridLength.Star };

        fixedGrid.RowDefinitions.Add(fixedRowDefinition);
        scrollableGrid.RowDefinitions.Add(scrollableRowDefinition);

        StatisticsDescriptor descriptor = new()
        {
            Title = GalriRa.UI.Resources.StatisticsGrid_LapTime_Title,
            Subtitle = GalriRa.UI.Resources.StatisticsGrid_LapTime_Subtitle
        };

        Grid.SetRow(descriptor, 1);
        Grid.SetColumn(descriptor, 0);

        fixedGrid.Children.Add(descriptor);

        IEnumerable<ITimeRegion> fastestTimeRegions = Enumerable.Empty<ITimeRegion>();
        string? highlightedLapTime = null;
        // Fastest laps are looked up first; only when none exist does it fall back to the fastest
        // regions of type Lap. When neither yields a result, the highlighted cell gets a null
        // value and no duration label is bold.
        var (fastestLapsExist, fastestLaps) = timeRegions.TryGetFastestLaps();
        if (fastestLapsExist)
        {
            // The first entry of the fastest set supplies the highlighted time.
            highlightedLapTime = fastestLaps.First().Duration.ToMinutesAndSecondsString();
            fastestTimeRegions = fastestLaps;
        }
        else
        {
            var (fastestOnTrack, onTrack) = timeRegions.TryGetFastest(TimeRegionType.Lap);
            if (fastestOnTrack)
            {
                highlightedLapTime = onTrack.First().Duration.ToMinutesAndSecondsString();
                fastestTimeRegions = onTrack;
            }
        }

        HighlightedSingleStatisticCell highlightedLapTimeCell = new HighlightedSingleStatisticCell
        {
            CurrentValue = highlightedLapTime
        };

        Grid.SetRow(highlightedLapTimeCell, 1);
        Grid.SetColumn(highlightedLapTimeCell, s_highlightColumn);

        fixedGrid.Children.Add(highlightedLapTimeCell);

        var currentColumn = 0;
        foreach (var timeRegion in timeRegions.Where(t => ShouldDisplayTimeRegion(t)))
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Off-track regions use OffTrackTextColor and every other region uses
            // OnTrackTextColor. Bold marks membership in the fastest set, tested with the default
            // equality of ITimeRegion. Text and weight are set once here, not bound.
            Label statLabel = new SingleStatLabel(timeRegion.Type == TimeRegionType.OffTrack ? OffTrackTextColor : OnTrackTextColor)
            {
                Text = timeRegion.Duration.ToMinutesAndSecondsString(),
                FontAttributes = fastestTimeRegions.Contains(timeRegion) ? FontAttributes.Bold : FontAttributes.None
            };

            Grid.SetRow(statLabel, 1);
            Grid.SetColumn(statLabel, currentColumn);

            scrollableGrid.Children.Add(statLabel);

            currentColumn++;
        }
    }

    [ExcludeFromCodeCoverage]
    private void PopulateStatisticRows(IEnumerable<IStatisticsRow> rows, Grid scrollableGrid, Grid fixedGrid, CancellationToken cancellationToken)
    {
        // With ShowLapStatistics true, rows 0 and 1 are taken, so the first statistic row is 2;
        // otherwise it is 1.
        var currentStatisticRow = ShowLapStatistics ? 2 : 1; // Account for lap statistics row

        foreach (var row in rows)
        {
            // Each statistic row adds one row definition to each grid, keeping the two grids' row
            // counts equal so their rows line up.
            RowDefinition fixedRowDefinition = new RowDefinition { Height = GridLength.Star };
            RowDefinition scrollableRowDefinition = new RowDefinition { Height = GridLength.Star };

            fixedGrid.RowDefinitions.Add(fixedRowDefinition);
            scrollableGrid.RowDefinitions.Add(scrollableRowDefinition);

            AddStatisticsDescriptor(row, currentStatisticRow, fixedGrid);

            AddHighlightedStatisticCell(row, currentStatisticRow, fixedGrid);

            var currentStatisticsColumn = 0;

            // May be null despite the null-forgiving operator below; both stat label types
            // substitute "0.00" in that case.
            var stringFormat = row.StringFormat;
            // The row's interface decides how its cells are cast. A cell not implementing the
            // expected cell interface throws InvalidCastException in the foreach. A row of neither
            // kind still gets its descriptor, but no values.
            if (row is ISingleStatisticsRow singleRow)
            {
                foreach (ISingleStatisticCell statisticCell in row.Cells)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    AddSingleStatisticValue(statisticCell, currentStatisticRow, currentStatisticsColumn, scrollableGrid, stringFormat!);
                    currentStatisticsColumn++; 
                }
            }
            else if (row is IRangeStatisticsRow rangeRow)
            {
                foreach (IRangeStatisticCell statisticCell in row.Cells)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    AddRangeStatisticValue(statisticCell, currentStatisticRow, currentStatisticsColumn, scrollableGrid, stringFormat!);
                    currentStatisticsColumn++;
                }
            }

            currentStatisticRow++;
        }
    }

    [ExcludeFromCodeCoverage]
    private void AddHighlightedStatisticsHeader(Grid fixedGrid)
    {
        // Sits at row 0, column s_highlightColumn of the fixed grid, above the highlighted values.
        StatisticsHeader header = new StatisticsHeader
        {
            Text = HighlightedColumnName,
            // This must be done in code not in the XAML as the grid cell will take precedence
            Style = Resources[s_highlightedStatisticsHeaderStyle] as Style
        };

        Grid.SetRow(header, 0);
        Grid.SetColumn(header, s_highlightColumn);

        fixedGrid.Children.Add(header);
    }

    /// <summary>
    /// Single rows bind through the row to HighlightedCell.Value.BoxedValue, so a later change of
    /// highlighted cell is followed. Range rows bind to the Minimum and Maximum of the cell
    /// highlighted at build time; a range row whose HighlightedCell is not a range cell gets
    /// nothing here.
    /// </summary>
    [ExcludeFromCodeCoverage]
    private static void AddHighlightedStatisticCell(IStatisticsRow row, int currentStatisticRow, Grid fixedGrid)
    {
        if (row is ISingleStatisticsRow)
        {
            var statLabel = new HighlightedSingleStatisticCell();
            // The format is wrapped as a composite format: a row format of "0.0" becomes
            // "{0:0.0}", showing 3.14159 as "3.1". A null format falls back to "0.00", giving
            // "3.14".
            var binding = new Binding { Path = "HighlightedCell.Value.BoxedValue", Source = row, StringFormat = "{0:" + (row.StringFormat ?? "0.00") + "}" };

            statLabel.SetBinding(HighlightedSingleStatisticCell.CurrentValueProperty, binding);
            Grid.SetRow(statLabel, currentStatisticRow);
            Grid.SetColumn(statLabel, s_highlightColumn);

            fixedGrid.Children.Add(statLabel);
        }
        else if (row.HighlightedCell is IRangeStatisticCell rangeRow)
        {
            var statLabel = new HighlightedRangeStatisticCell();
            var minimumBinding = new Binding { Path = "Value.BoxedValue", Source = rangeRow.Minimum, StringFormat = "{0:" + (row.StringFormat ?? "0.00") + "}" };
            var maximumBinding = new Binding { Path = "Value.BoxedValue", Source = rangeRow.Maximum, StringFormat = "{0:" + (row.StringFormat ?? "0.00") + "}" };

            statLabel.SetBinding(HighlightedRangeStatisticCell.MinimumValueProperty, minimumBinding);
            statLabel.SetBinding(HighlightedRangeStatisticCell.MaximumValueProperty, maximumBinding);
            Grid.SetRow(statLabel, currentStatisticRow);
            Grid.SetColumn(statLabel, s_highlightColumn);

            fixedGrid.Children.Add(statLabel);
        }
    }

    /// <summary>
    /// Places the row's title and subtitle in column 0 of the fixed grid on the given row.
    /// </summary>
    private static void AddStatisticsDescriptor(IStatisticsRow row, int currentStatisticRow, Grid fixedGrid)
    {
        StatisticsDescriptor descriptor = new StatisticsDescriptor
        {
            Title = row.Title,
            Subtitle = row.SubTitle
        };

        Grid.SetRow(descriptor, currentStatisticRow);
        Grid.SetColumn(descriptor, 0);

        fixedGrid.Children.Add(descriptor);
    }

    /// <summary>
    /// Places the region's display name in row 0 of the scrollable grid, in the column that its
    /// values use below.
    /// </summary>
    private void AddStatisticsHeader(ITimeRegion timeRegion, int timeRegionColumn, Grid scrollableGrid)
    {
        StatisticsHeader header = new StatisticsHeader
        {
            Text = timeRegion.DisplayName,
            // This must be done in code not in the XAML as the grid cell will take precedence
            Style = Resources[s_statisticsHeaderStyle] as Style
        };

        Grid.SetRow(header, 0);
        Grid.SetColumn(header, timeRegionColumn);

        scrollableGrid.Children.Add(header);
    }

    [ExcludeFromCodeCoverage]
    private void AddSingleStatisticValue(ISingleStatisticCell cell, int currentStatisticRow, int currentStatisticsColumn, Grid scrollableGrid, string stringFormat)
    {
        // Dimmed cells use the off-track colour. The colour is fixed at construction, while the
        // text and bold state stay bound to the cell.
        Label statLabel = new SingleStatLabel(cell, stringFormat, cell.IsDimmed ? OffTrackTextColor : OnTrackTextColor);

        Grid.SetRow(statLabel, currentStatisticRow);
        Grid.SetColumn(statLabel, currentStatisticsColumn);

        scrollableGrid.Children.Add(statLabel);
    }

    [ExcludeFromCodeCoverage]
    private void AddRangeStatisticValue(IRangeStatisticCell cell, int currentStatisticRow, int currentStatisticsColumn, Grid scrollableGrid, string stringFormat)
    {
        // Receives this control so that it can reach the dispatcher when highlight events arrive.
        Label statLabel = new RangeStatLabel(cell, this, stringFormat, cell.IsDimmed ? OffTrackTextColor : OnTrackTextColor);

        Grid.SetRow(statLabel, currentStatisticRow);
        Grid.SetColumn(statLabel, currentStatisticsColumn);

        scrollableGrid.Children.Add(statLabel);
    }

    /// <summary>
    /// Shared by the header and lap-time loops, so the two loops produce the same columns in the
    /// same order.
    /// </summary>
    private static bool ShouldDisplayTimeRegion(ITimeRegion timeRegion) => timeRegion.Type is TimeRegionType.Lap or TimeRegionType.OffTrack;

    /// <summary>
    /// Gives every value label the same look: centred in its cell, tail-truncated, 16-point text
    /// with a 5-unit margin, and a text colour fixed at construction.
    /// </summary>
    [ExcludeFromCodeCoverage]
    private abstract class StatLabel : Label
    {
        private const double s_mediumFont = 16d;

        public StatLabel(Color textColor)
        {
            HorizontalOptions = LayoutOptions.Center;
            HorizontalTextAlignment = TextAlignment.Center;
            LineBreakMode = LineBreakMode.TailTruncation;
            VerticalOptions = LayoutOptions.Center;
            VerticalTextAlignment = TextAlignment.Center;
            FontSize = s_mediumFont;
            Margin = 5d;
            TextColor = textColor;
        }
    }

    /// <summary>
    /// The cell constructor binds Text to the cell's value with the format fallback and adds a bold
    /// trigger. The colour-only constructor leaves Text for the caller to set, as the lap-time row
    /// does.
    /// </summary>
    [ExcludeFromCodeCoverage]
    private sealed class SingleStatLabel : StatLabel
    {
        private static readonly string s_path = "Value.BoxedValue";

        public SingleStatLabel(ISingleStatisticCell cell, string stringFormat, Color textColor)
            : this(textColor)
        {
            var valueBinding = new Binding { Path = s_path, Source = cell, StringFormat = "{0:" + (stringFormat ?? "0.00") + "}" };
            SetBinding(TextProperty, valueBinding);

            // While the cell's IsHighlighted is true the label is bold; when it turns false the
            // trigger is unapplied and the previous FontAttributes return.
            var highlightTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding { Path = "IsHighlighted", Source = cell },
                Value = true,
                Setters = { new Setter { Property = FontAttributesProperty, Value = FontAttributes.Bold } }
            };

            Triggers.Add(highlightTrigger);
        }

        public SingleStatLabel(Color textColor)
            : base(textColor)
        {
        }
    }

    /// <summary>
    /// Shows the minimum and maximum as three spans joined by " - ". Span values are bound, but
    /// span boldness is set from the current IsHighlighted flags and then updated by
    /// PropertyChanged handlers on the two bounds. Those handlers stay subscribed until Dispose
    /// removes them.
    /// </summary>
    [ExcludeFromCodeCoverage]
    private sealed class RangeStatLabel : StatLabel, IDisposable
    {
        private static readonly string s_bindingSuffix = ".Value.BoxedValue";
        private static readonly string s_minPath = $"Minimum{s_bindingSuffix}";
        private static readonly string s_maxPath = $"Maximum{s_bindingSuffix}";
        private static readonly string s_isHiglighted = "IsHighlighted";

        private readonly IRangeStatisticCell m_cell;
        private readonly StatisticsGrid m_parent;
        private readonly Span m_minSpan;
        private readonly Span m_maxSpan;

        /// <summary>
        /// Spans carry their own font size, set here equal to the base label's 16.
        /// </summary>
        private const double s_mediumFont = 16d;

        private bool m_isDisposed;

        public RangeStatLabel(IRangeStatisticCell cell, StatisticsGrid parent, string stringFormat, Color textColor)
            : base(textColor)
        {
            m_cell = cell;
            m_parent = parent;

            m_minSpan = new Span
            {
                FontAttributes = cell.Minimum.IsHighlighted ? FontAttributes.Bold : FontAttributes.None,
                FontSize = s_mediumFont,
                TextColor = textColor
            };

            var valueMinimumBinding = new Binding { Path = s_minPath, Source = cell, StringFormat = "{0:" + (stringFormat ?? "0.00") + "}" };
            m_minSpan.SetBinding(Span.TextProperty, valueMinimumBinding);

            Span dashSpan = new Span
            {
                Text = " - ",
                TextColor = textColor
            };

            m_maxSpan = new Span
            {
                FontAttributes = cell.Maximum.IsHighlighted ? FontAttributes.Bold : FontAttributes.None,
                FontSize = s_mediumFont,
                TextColor = textColor
            };

            var valueMaximumBinding = new Binding { Path = s_maxPath, Source = cell, StringFormat = "{0:" + (stringFormat ?? "0.00") + "}" };
            m_maxSpan.SetBinding(Span.TextProperty, valueMaximumBinding);

            FormattedString formattedString = new FormattedString();
            formattedString.Spans.Add(m_minSpan);
            formattedString.Spans.Add(dashSpan);
            formattedString.Spans.Add(m_maxSpan);

            FormattedText = formattedString;

            // After this, the cell's Minimum and Maximum objects hold references to this label
            // through the handlers.
            cell.Minimum.PropertyChanged += Minimum_PropertyChanged;
            cell.Maximum.PropertyChanged += Maximum_PropertyChanged;
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribes exactly the two handlers added in the constructor, once, guarded by
        /// m_isDisposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposing || m_isDisposed) return;
            
            m_isDisposed = true;

            m_cell.Minimum.PropertyChanged -= Minimum_PropertyChanged;
            m_cell.Maximum.PropertyChanged -= Maximum_PropertyChanged;
        }

        /// <summary>
        /// Reacts only to IsHighlighted, compared ordinally; value changes already reach the span
        /// through its binding. The span update goes through the parent's dispatcher, because the
        /// event arrives on whatever thread the cell raises it.
        /// </summary>
        private void Minimum_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (s_isHiglighted.Equals(e.PropertyName, StringComparison.Ordinal))
            {
                m_parent.m_dispatcher.CallOrInvoke(() => m_minSpan.FontAttributes = m_cell.Minimum.IsHighlighted ? FontAttributes.Bold : FontAttributes.None);
            }
        }

        /// <summary>
        /// Mirrors the minimum handler for the maximum span, re-reading IsHighlighted at the moment
        /// the dispatched action runs.
        /// </summary>
        private void Maximum_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (s_isHiglighted.Equals(e.PropertyName, StringComparison.Ordinal))
            {
                m_parent.m_dispatcher.CallOrInvoke(() => m_maxSpan.FontAttributes = m_cell.Maximum.IsHighlighted ? FontAttributes.Bold : FontAttributes.None);
            }
        }
    }
}
