/*
 * Builds a container from the Qualefen module, an immediate dispatcher and the statistics
 * registrations. The tests then check that statistics rows mark the cells holding the extreme
 * values, first after InitializeAsync and then after later value changes. The row applies those
 * changes asynchronously, so the tests poll for them with WaitUntil.
 */
using Autofac;
using GalriRa.UI.Statistics;
using Qualefen;
using Qualefen.Data;
using Qualefen.Services;
using Qualefen.Threading;
using Qualefen.TimeRegions;

namespace GalriRa.Apex.Tests.UIAbstraction;

public class StatisticsRowTests
{
    private static IContainer Build()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenModule>();
        // ILifecycleService is answered by the object the IProxyingLifecycleService registration
        // gives, and SingleInstance keeps that one object for every later resolve.
        builder.Register(c => c.Resolve<IProxyingLifecycleService>()).As<ILifecycleService>().SingleInstance();
        // The immediate dispatcher runs the rows' UI work on the calling thread, so no UI loop is
        // needed.
        builder.RegisterInstance(new ImmediateDispatcher()).As<IDispatcher>();
        // The statistics registrations of UIModule (GalriRa.UI).
        builder.RegisterType<HighlightedMaximumCellCalculator>().As<IHighlightedMaximumCellCalculator>().SingleInstance();
        builder.RegisterType<HighlightedMinimumCellCalculator>().As<IHighlightedMinimumCellCalculator>().SingleInstance();
        // Cells and rows are not single instances, so each resolve gives a separate cell, as the
        // tests need several of them.
        builder.RegisterType<SingleStatisticCell>().As<ISingleStatisticCell>();
        builder.RegisterType<RangeStatisticCell>().As<IRangeStatisticCell>();
        builder.RegisterType<SingleStatisticsRow>().As<ISingleStatisticsRow>();
        builder.RegisterType<RangeStatisticsRow>().As<IRangeStatisticsRow>();
        return builder.Build();
    }

    /// <summary>
    /// Makes count lap regions, with lap i running from i minutes to i minutes 30 seconds; for
    /// example, count 2 gives 0:00 to 0:30 and 1:00 to 1:30. The last factory argument is passed as
    /// null.
    /// </summary>
    private static ITimeRegionCollection Laps(IContainer container, int count)
    {
        var region = container.Resolve<TimeRegionFactory>();
        var laps = Enumerable.Range(0, count).Select(i => region(TimeSpan.FromMinutes(i), TimeSpan.FromMinutes(i + 0.5), TimeRegionType.Lap, null)).ToList();
        return container.Resolve<TimeRegionCollectionFactory>()(laps);
    }

    private static ISingleStatisticCell Cell(IContainer container, double value)
    {
        var cell = container.Resolve<ISingleStatisticCell>();
        cell.Value = container.Resolve<IMeasurementFactory>().Create<double>(value);
        return cell;
    }

    /// <summary>
    /// Polls up to 200 times, 10 ms apart (about two seconds), and then asserts the condition, so a
    /// row that never settles fails the test instead of hanging it.
    /// </summary>
    private static async Task WaitUntil(Func<bool> condition)
    {
        for (var i = 0; i < 200 && !condition(); i++)
            await Task.Delay(10);
        Assert.True(condition());
    }

    [Fact]
    public async Task SingleRowHighlightsTheHighestCellsAndFollowsChanges()
    {
        using var container = Build();
        // Two cells share the maximum 7.0: the first of them becomes HighlightedCell, yet both
        // cells are marked.
        var cells = new[] { 3.0, 7.0, 5.0, 7.0 }.Select(v => Cell(container, v)).ToArray();
        using var row = container.Resolve<SingleStatisticsRowFactory>()(
            "Top speed", cells, container.Resolve<IHighlightedMaximumCellCalculator>(), Laps(container, 4), "0.0");

        await row.InitializeAsync();

        Assert.Same(cells[1], row.HighlightedCell);
        Assert.Equal(new[] { false, true, false, true }, cells.Select(c => c.IsHighlighted));

        // Raising cell 0 to 9.0 leaves a single maximum; the row recalculates on its own, so the
        // result is polled for rather than awaited.
        cells[0].Value = container.Resolve<IMeasurementFactory>().Create<double>(9.0);
        await WaitUntil(() => row.HighlightedCell == cells[0]);
        Assert.Equal(new[] { true, false, false, false }, cells.Select(c => c.IsHighlighted));
    }

    [Fact]
    public async Task SingleRowFollowsValuesThatAllChangeAtOnce()
    {
        using var container = Build();
        // The values start at 0 to 199, so cell 199 holds the maximum before the change.
        var cells = Enumerable.Range(0, 200).Select(i => Cell(container, i)).ToArray();
        using var row = container.Resolve<SingleStatisticsRowFactory>()(
            "Top speed", cells, container.Resolve<IHighlightedMaximumCellCalculator>(), Laps(container, 200), "0.0");
        await row.InitializeAsync();

        // As a change of units does, every cell gets a new value, each change starting a pass that
        // cancels the one before.
        for (var i = 0; i < cells.Length; i++)
            cells[i].Value = container.Resolve<IMeasurementFactory>().Create<double>(1000.0 - i);

        // After the loop the values run from 1000 down to 801, so cell 0 holds the maximum, and
        // the row must settle on the result of the last pass.
        await WaitUntil(() => row.HighlightedCell == cells[0]);
    }

    [Fact]
    public async Task RangeRowHoldsTheLowestMinimumAndHighestMaximum()
    {
        using var container = Build();
        // The ranges are (2,8), (1,6) and (4,9): the lowest minimum, 1.0, is in cell 1 and the
        // highest maximum, 9.0, is in cell 2, so the highlighted cell reports a pair that no
        // single cell holds.
        var cells = new[] { (2.0, 8.0), (1.0, 6.0), (4.0, 9.0) }.Select(range =>
        {
            var cell = container.Resolve<IRangeStatisticCell>();
            cell.Minimum.Value = container.Resolve<IMeasurementFactory>().Create<double>(range.Item1);
            cell.Maximum.Value = container.Resolve<IMeasurementFactory>().Create<double>(range.Item2);
            return cell;
        }).ToArray();
        using var row = container.Resolve<RangeStatisticsRowFactory>()("Throttle", cells, Laps(container, 3), "0");

        await row.InitializeAsync();

        var highlighted = Assert.IsAssignableFrom<IRangeStatisticCell>(row.HighlightedCell);
        Assert.Equal(1.0, highlighted.Minimum.Value.BoxedValue);
        Assert.Equal(9.0, highlighted.Maximum.Value.BoxedValue);
        Assert.True(cells[1].Minimum.IsHighlighted);
        Assert.True(cells[2].Maximum.IsHighlighted);
    }
}
