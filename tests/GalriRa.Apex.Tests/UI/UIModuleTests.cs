/*
 * Tests UI services, renderers, dialogs and pages that are resolved from an Autofac container
 * built out of the application's modules. Build registers those modules and then lets a test add
 * or replace registrations. WaitUntil polls for state that a control reaches later on another
 * path. The renderer tests map a short east-west GPS line to screen points, draw it onto a bitmap
 * and read back pixel colours. HeldTaskRunner holds the work handed to the task runner. The page
 * test can then start that work in an order it chooses and check the view model's initialize and
 * uninitialize calls.
 */
using System.Drawing;
using Autofac;
using GalriRa.Drawing;
using GalriRa.Geo;
using GalriRa.Geo.Geodetics;
using GalriRa.Persistence;
using GalriRa.UI;
using GalriRa.UI.Abstraction.Services;
using GalriRa.UI.Controls;
using GalriRa.UI.Controls.Statistics;
using GalriRa.UI.Statistics;
using Microsoft.Maui.Controls;
using GalriRa.UI.Dialogs;
using GalriRa.UI.Pages;
using GalriRa.Apex.Tests.UIAbstraction;
using Qualefen;
using Qualefen.Data;
using Qualefen.Services;
using Qualefen.Input;
using Qualefen.Threading;
using Qualefen.TimeRegions;
using Qualefen.ViewModels;
using Qualefen.Xml;

namespace GalriRa.Apex.Tests.UI;

[Collection(MauiStaticsCollection.Name)]
public class UIModuleTests
{
    public UIModuleTests() => MauiTestPlatform.Install();

    /// <summary>
    /// The configure callback runs after every module. Under Autofac's default, the last
    /// registration of a service wins, so a test can replace a module's registration here, such as
    /// the dispatcher.
    /// </summary>
    private static IContainer Build(Action<ContainerBuilder> configure = null)
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenModule>();
        builder.RegisterModule<QualefenXmlModule>();
        builder.RegisterModule<PersistenceModule>();
        builder.RegisterModule<GalriRaGeoModule>();
        builder.RegisterModule<DrawingModule>();
        builder.RegisterModule<UIModule>();
        configure?.Invoke(builder);
        return builder.Build();
    }

    /// <summary>
    /// Polls up to 300 times at 10 ms intervals, about 3 s in all. The final assert turns a
    /// condition that never became true into a failure instead of a silent return.
    /// </summary>
    private static async Task WaitUntil(Func<bool> condition)
    {
        for (var i = 0; i < 300 && !condition(); i++)
            await Task.Delay(10);
        Assert.True(condition());
    }

    [Fact]
    public void TrajectoryRendererDrawsTheRunsOntoABitmap()
    {
        using var container = Build();
        var renderer = container.Resolve<ITrajectoryPlaybackRenderer>();
        IStyle Stroke(Color color)
        {
            var style = container.Resolve<IStyle>();
            (style.Color, style.FillStyle, style.StrokeWidth) = (color, FillStyle.Stroke, 6);
            return style;
        }
        (renderer.DefaultLineStyle, renderer.ReferenceLineStyle, renderer.PrimaryLineStyle) = (Stroke(Color.White), Stroke(Color.Red), Stroke(Color.Lime));
        renderer.ReferenceFillStyle = renderer.PrimaryFillStyle = Stroke(Color.Blue);
        renderer.MarkerRadius = 3;
        // At 1000 px per km, one metre is one pixel, so the 100 m line should span roughly 100 px;
        // the InRange check allows 98 to 102.
        renderer.PxPerKm = 1000;

        // A straight line 100 m long heading east, drawn 100 px long through the bitmap's centre.
        var degrees = container.Resolve<GpsPoint2DDegreesFactory>();
        // Eleven points along latitude 51°. Each step is 0.0001434° of longitude, about 10 m at
        // that latitude, so point i lies about i·10 m from the start.
        var line = Enumerable.Range(0, 11).Select(i => degrees(51.0, i * 0.1434 / 1000)).ToList();
        // The origin is point 5, which the conversion places at the centre (60, 20). The line then
        // runs from about x 10 to x 110.
        var origin = container.Resolve<OriginPointFactory>()(container.Resolve<GpsPointSiFactory>()(line[5].Latitude, line[5].Longitude));
        var bounds = new RectangleF(0, 0, 120, 40);
        var centre = new CartesianPoint(60, 20);
        var points = renderer.ConvertLineToScreenCoordinates(line, origin, bounds, centre);
        // These are the cumulative distances in metres for each point; Draw receives them together
        // with the fractions 0.3 and 0.7.
        var distances = Enumerable.Range(0, 11).Select(i => i * 10.0).ToList();
        Assert.InRange(points[10].X - points[0].X, 98, 102);

        using var bitmap = container.Resolve<BitmapFactory>()(120, 40);
        using (var canvas = bitmap.CreateCanvas())
        {
            canvas.Clear(Color.Black);
            renderer.Draw(canvas, 0.3, 0.7, points, bounds, centre, origin, distances, line);
        }

        // The rear run's style (reference) up to its marker at 30 m, the front run's (primary) up
        // to its marker at 70 m, then the default line.
        Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixelAt(20, 20).ToArgb());
        // x 20 is about 10 m (red, before 30 m), x 60 is about 50 m (lime) and x 100 is about 90 m
        // (white).
        Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixelAt(60, 20).ToArgb());
        Assert.Equal(Color.White.ToArgb(), bitmap.GetPixelAt(100, 20).ToArgb());
        // This pixel is 15 px above a 6 px stroke, so the cleared black background is expected
        // there.
        Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixelAt(60, 5).ToArgb());
    }

    [Fact]
    public void TrajectoryRendererSplitsTheLineAtMarkersBetweenSamples()
    {
        using var container = Build();
        var renderer = container.Resolve<ITrajectoryPlaybackRenderer>();
        IStyle Stroke(Color color)
        {
            var style = container.Resolve<IStyle>();
            (style.Color, style.FillStyle, style.StrokeWidth) = (color, FillStyle.Stroke, 6);
            return style;
        }
        (renderer.DefaultLineStyle, renderer.ReferenceLineStyle, renderer.PrimaryLineStyle) = (Stroke(Color.White), Stroke(Color.Red), Stroke(Color.Lime));
        renderer.ReferenceFillStyle = renderer.PrimaryFillStyle = Stroke(Color.Blue);
        // A marker radius of 1 keeps the markers away from the probed pixels, which sit only a few
        // pixels past a sample.
        renderer.MarkerRadius = 1;
        renderer.PxPerKm = 1000;
        var degrees = container.Resolve<GpsPoint2DDegreesFactory>();
        var line = Enumerable.Range(0, 11).Select(i => degrees(51.0, i * 0.1434 / 1000)).ToList();
        var origin = container.Resolve<OriginPointFactory>()(container.Resolve<GpsPointSiFactory>()(line[5].Latitude, line[5].Longitude));
        var bounds = new RectangleF(0, 0, 120, 40);
        var centre = new CartesianPoint(60, 20);
        var points = renderer.ConvertLineToScreenCoordinates(line, origin, bounds, centre);

        using var bitmap = container.Resolve<BitmapFactory>()(120, 40);
        using (var canvas = bitmap.CreateCanvas())
        {
            canvas.Clear(Color.Black);
            renderer.Draw(canvas, 0.38, 0.78, points, bounds, centre, origin, Enumerable.Range(0, 11).Select(i => i * 10.0).ToList(), line);
        }

        // Markers at 38 m and 78 m: 33 m lies behind the rear marker, 72 m behind the front one.
        Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixelAt((int)points[3].X + 3, 20).ToArgb());
        Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixelAt((int)points[7].X + 2, 20).ToArgb());
    }

    [Fact]
    public async Task ConfirmAnswersWithTheFirstOptionChosenAndClosesTheDialog()
    {
        var dialogs = new List<IModalTextDialog>();
        // MainThread, which UIModule's dispatcher uses, has no implementation on plain net10.0:
        // the platform head registers its own dispatcher, as this test does.
        using var container = Build(b =>
        {
            b.RegisterInstance(new ImmediateDispatcher()).As<IDispatcher>();
            // OnActivated records each dialog the service resolves, so the test can reach the
            // dialog behind every ConfirmAsync call.
            b.RegisterType<ModalTextDialog>().As<IModalTextDialog>().OnActivated(e => dialogs.Add(e.Instance));
        });
        var notifications = container.Resolve<INotificationService>();

        var answer = notifications.ConfirmAsync("Delete the outing?", "Delete", "Yes", "No");
        var dialog = Assert.Single(dialogs);
        Assert.True(dialog.Show);
        Assert.Equal(("Delete", "Delete the outing?"), (dialog.Title, dialog.ContentText));
        // The expected order puts the negative option ("No") first and the positive option ("Yes")
        // last.
        Assert.Equal(new[] { "No", "Yes" }, dialog.DialogOptions.Select(o => o.Title));

        dialog.DialogOptions.Last().Command.Execute(null);
        // "Yes" is executed before "No", so the true answer shows that the later choice does not
        // change the result.
        dialog.DialogOptions.First().Command.Execute(null);
        Assert.True(await answer);
        Assert.False(dialog.Show);

        var refused = notifications.ConfirmAsync("Overwrite?");
        // This call passes no options, so a new dialog is resolved; executing its first option is
        // expected to answer false.
        dialogs[1].DialogOptions.First().Command.Execute(null);
        Assert.False(await refused);
    }

    [Fact]
    public async Task ModalDialogClosesItselfAfterItsTimeout()
    {
        var dialog = new ModalTextDialog { Timeout = TimeSpan.FromMilliseconds(100), ContentText = "Saved" };
        dialog.Show = true;
        Assert.True(dialog.Show);
        // With a 100 ms timeout, the dialog is expected to close within WaitUntil's roughly 3 s
        // limit.
        await WaitUntil(() => !dialog.Show);
        // The test dispatcher closes on the timer's thread; that close ends before the dialog reopens.
        await Task.Delay(100);

        dialog.Timeout = null;
        dialog.Show = true;
        // With no timeout, the dialog must still be open after twice the earlier timeout.
        await Task.Delay(200);
        Assert.True(dialog.Show);
    }

    /// <summary>
    /// A fixed region whose only changeable state is IsSelected, which the view sets and clears.
    /// </summary>
    private sealed class Region : IWeightedTimeRegion
    {
        public ITimeRegion TimeRegion => null;
        public double Weight => 1;
        public bool IsBest => false;
        public bool IsSelected { get; set; }
    }

    [Fact]
    public void TimeRegionViewSelectsOneRegionAtATimeAndReportsIt()
    {
        using var container = Build(b => b.RegisterInstance(new ImmediateDispatcher()).As<IDispatcher>());
        var regions = new[] { new Region(), new Region(), new Region() };
        var reported = new List<IWeightedTimeRegion>();
        var view = new TimeRegionCollectionView
        {
            TimeRegions = regions,
            SelectedTimeRegionChangedCommand = container.Resolve<ICommandFactory>().Create<IWeightedTimeRegion>(reported.Add),
        };

        view.SelectedTimeRegion = regions[1];
        view.SelectedTimeRegion = regions[2];
        // Choosing regions[2] clears regions[1], so only the last selection stays set. The command
        // receives each selection in order.
        Assert.Equal(new[] { false, false, true }, regions.Select(r => r.IsSelected));
        Assert.Equal(new IWeightedTimeRegion[] { regions[1], regions[2] }, reported);
    }

    [Fact]
    public async Task StatisticsGridShowsEachRowsHighlightedValueAndBoldsItsCell()
    {
        using var container = Build(b =>
        {
            b.RegisterInstance(new ImmediateDispatcher()).As<IDispatcher>();
            // The lifecycle service is resolved through the proxying service and kept as a single
            // instance, so everything sees the same one.
            b.Register(c => c.Resolve<IProxyingLifecycleService>()).As<ILifecycleService>().SingleInstance();
        });
        var region = container.Resolve<TimeRegionFactory>();
        // Three laps of 30 s each, starting at minutes 0, 1 and 2. Their count matches the three
        // values in each row.
        var laps = container.Resolve<TimeRegionCollectionFactory>()(
            Enumerable.Range(0, 3).Select(i => region(TimeSpan.FromMinutes(i), TimeSpan.FromMinutes(i + 0.5), TimeRegionType.Lap, null)).ToList());
        // Each value becomes a cell holding a measurement. The row is initialized before it is
        // returned, so it is already calculated when the grid receives it.
        async Task<IStatisticsRow> Row(IHighlightedCellCalculator calculator, string format, params double[] values)
        {
            var cells = values.Select(v =>
            {
                var cell = container.Resolve<ISingleStatisticCell>();
                cell.Value = container.Resolve<IMeasurementFactory>().Create<double>(v);
                return cell;
            }).ToArray();
            var row = container.Resolve<SingleStatisticsRowFactory>()("Row", cells, calculator, laps, format);
            await row.InitializeAsync();
            return row;
        }
        var rows = new[]
        {
            await Row(container.Resolve<IHighlightedMaximumCellCalculator>(), "0.0", 3, 7, 5),
            await Row(container.Resolve<IHighlightedMinimumCellCalculator>(), "0", 30, 70, 50),
        };

        var grid = new StatisticsGrid { Statistics = container.Resolve<StatisticsCollectionFactory>()(laps, rows) };
        // The grid builds its content after Statistics is set, so the test waits until a Grid
        // appears.
        await WaitUntil(() => grid.Content is Grid);

        var views = Microsoft.Maui.VisualTreeElementExtensions.GetVisualTreeDescendants(grid.Content).ToList();
        // The maximum of 3, 7 and 5 formatted as "0.0" gives "7.0". The minimum of 30, 70 and 50
        // formatted as "0" gives "30".
        Assert.Equal(new[] { "7.0", "30" }, views.OfType<HighlightedSingleStatisticCell>().Select(c => c.CurrentValue));
        // The lap cells sit in the scrolling part of the grid.
        var cellLabels = views.OfType<Label>().Where(l => l.Parent?.Parent is ScrollView).ToList();
        Assert.Equal(new[] { "3.0", "7.0", "5.0", "30", "70", "50" }, cellLabels.Select(l => l.Text));
        Assert.Equal(new[] { "7.0", "30" }, cellLabels.Where(l => l.FontAttributes == FontAttributes.Bold).Select(l => l.Text));
    }

    /// <summary>
    /// Task runner that only keeps the work it is given, for the test to start in its own order.
    /// </summary>
    public class HeldTaskRunner : System.Reflection.DispatchProxy
    {
        /// <summary>
        /// Each call to any runner method adds its first argument here and reports completion at
        /// once. The work runs only when the test invokes it.
        /// </summary>
        public List<Func<Task>> Works { get; } = new();

        protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
        {
            Works.Add((Func<Task>)args[0]);
            return Task.CompletedTask;
        }
    }

    private sealed class CountingViewModel : IInitializableViewModel, IInitializableViewModelProxy
    {
        public System.Collections.Concurrent.ConcurrentQueue<string> Calls { get; } = new();

        /// <summary>
        /// The model is its own proxy, so the page initializes and uninitializes this instance
        /// directly.
        /// </summary>
        public IInitializableViewModel ViewModel => this;

        /// <summary>
        /// Subscriptions are discarded because no test here raises property changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged { add { } remove { } }

        public ValueTask InitializeAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            Calls.Enqueue("Initialize");
            return ValueTask.CompletedTask;
        }

        public ValueTask UninitializeAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            Calls.Enqueue("Uninitialize");
            return ValueTask.CompletedTask;
        }

        public void Dispose() { }
    }

    /// <summary>
    /// The page exposes its protected appearing and disappearing hooks. Its dispatcher runs work
    /// immediately, and the held runner is wrapped so the page resolves it lazily like the other
    /// dependencies.
    /// </summary>
    private sealed class Page(Func<IInitializableViewModelProxy> factory, Lazy<ISemaphoreSlim> semaphore, Lazy<ICancellationSynchronizer> synchronizer, ITaskRunner runner)
        : AsyncPage(factory, semaphore, synchronizer, new Lazy<ITaskRunner>(runner), new Lazy<IDispatcher>(new ImmediateDispatcher()))
    {
        public void Appear() => OnAppearing();

        public void Disappear() => OnDisappearing();
    }

    [Fact]
    public async Task AsyncPageThatDisappearsAndReappearsEndsInitialized()
    {
        using var container = Build();
        var viewModel = new CountingViewModel();
        var runner = System.Reflection.DispatchProxy.Create<ITaskRunner, HeldTaskRunner>();
        var works = ((HeldTaskRunner)(object)runner).Works;
        var page = new Page(() => viewModel, container.Resolve<Lazy<ISemaphoreSlim>>(), container.Resolve<Lazy<ICancellationSynchronizer>>(), runner);

        page.Appear();
        // works[0] is the first appearing; awaiting it yields the first Initialize.
        await works[0]();
        page.Disappear();
        page.Appear();
        // The appearing's work starts before the disappearing's; it still runs after it.
        var appearing = works[2]();
        // works[1] is the disappearing and works[2] the second appearing. The expected calls show
        // the page still runs uninitialize before the later initialize, even though the appearing
        // work was started first.
        await Task.WhenAll(works[1](), appearing);

        Assert.Equal(new[] { "Initialize", "Uninitialize", "Initialize" }, viewModel.Calls);
        Assert.True(page.HasBindingContext);
    }
}
