/*
 * Checks the analysis presenter on top of the analysis engine container: the session's primary and
 * datum spans, channel and statistic comparisons between them, per-alias value requesters, a
 * comparison view model and playback. PresenterTestData opens a presenter scope whose dispatcher
 * runs work at once, and it records every span the session sets. On disposal it waits for those
 * spans' background domain reloads, then drops the scope and the underlying data. Values that
 * arrive asynchronously are awaited through FirstAsync, which listens to a requester's
 * ValueChanged until a value matches or 30 s pass.
 */
using Autofac;
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Presenter.ViewModels;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Apex.Tests.AnalysisEngine;
using GalriRa.Apex.Tests.UIAbstraction;
using GalriRa.Tags;
using Qualefen.Data;
using Qualefen.Playback;
using Qualefen.Services;
using Qualefen.Threading;

namespace GalriRa.Apex.Tests.AnalysisEnginePresenter;

/// <summary>
/// The sample recording, and for the comparisons (whose laps must differ) circuit outings built in
/// code whose fastest laps (36 s and 37 s, at constant speed) are their spans' initial ranges.
/// </summary>
public class AnalysisPresenterTests
{
    [Fact]
    public async Task SessionSetsReplacesAndClearsThePrimaryAndDatumSpans()
    {
        // The presenter is disposed asynchronously so that the pending domain reloads are awaited
        // before storage is deleted.
        await using var presenter = new PresenterTestData();
        var session = presenter.Session;
        var sample = await presenter.Data.ImportSampleRecordingAsync();
        var circuit = await presenter.Data.CircuitOutingAsync(40, 36, 38);

        // The first outing becomes the primary span and the second the datum; each span keeps the
        // outing instance it was given.
        await session.UpdatePrimaryAndDatumSpansAsync(sample, circuit);
        Assert.Same(sample, session.PrimarySpan.Value.Outing);
        Assert.Same(circuit, session.DatumSpan.Value.Outing);

        // Replacing the primary span does not need the datum to change.
        await session.UpdatePrimarySpanAsync(circuit);
        Assert.Same(circuit, session.PrimarySpan.Value.Outing);

        // Reset sets both spans to null, which PresenterTestData records and skips when it
        // disposes.
        await session.ResetAsync();
        Assert.Null(session.PrimarySpan.Value);
        Assert.Null(session.DatumSpan.Value);
    }

    [Fact]
    public async Task ChannelComparisonGivesBothLapsValuesAtTheSyncedCursors()
    {
        await using var presenter = new PresenterTestData();
        var (data, session) = (presenter.Data, presenter.Session);
        // The primary's fastest lap is 36 s and the datum's is 37 s, so each span's initial range
        // is a lap at constant speed.
        await session.UpdatePrimaryAndDatumSpansAsync(await data.CircuitOutingAsync(40, 36, 38), await data.CircuitOutingAsync(39, 37, 41));
        var primary = session.PrimarySpan.Value.OutingDataSpan;

        var comparison = await session.ChannelComparisonContextRepository.TryLoadChannelComparisonAsync(primary, session.DatumSpan.Value.OutingDataSpan, ChannelTags.Speed.Value, UnitTags.Mps);
        Assert.True(comparison.HasPrimaryChannelData && comparison.HasReferenceChannelData);
        // Moving only the primary cursor is enough, because the reference cursor is kept in step
        // within its own range.
        primary.Cursor = primary.Range.Value.Start + TimeSpan.FromSeconds(5);

        // Early notifications may carry only one side, so the wait is for both values at once.
        var value = await FirstAsync(comparison.Requester, v => v.PrimaryValue.HasValue && v.ReferenceValue.HasValue);
        // At constant speed over the lap, the value 5 s in is 1000 m / 36 s for the primary and
        // 1000 m / 37 s for the reference.
        Assert.Equal(1000 / 36.0, Convert.ToDouble(value.PrimaryValue.BoxedValue), 3);
        Assert.Equal(1000 / 37.0, Convert.ToDouble(value.ReferenceValue.BoxedValue), 3);
    }

    [Fact]
    public async Task ComparisonViewModelWithoutAReferenceSpanKeepsThePrimaryValue()
    {
        await using var presenter = new PresenterTestData();
        var session = presenter.Session;
        await session.UpdatePrimarySpanAsync(await presenter.Data.CircuitOutingAsync(40, 36, 38));
        // The factory gives the interface type; the cast reaches the concrete view model's UnitTag
        // and Value.
        using var viewModel = (ChannelValueComparisonViewModel)presenter.Scope.Resolve<Func<string, IChannelValueComparisonViewModel>>()(ChannelTags.Speed.Value);
        // the primary channel's requester already holds a value when the view model takes it up
        var channel = await session.PrimarySpan.Value.TryLoadChannelAsync(ChannelTags.Speed.Value, viewModel.UnitTag);
        await FirstAsync(channel.Requester, v => v.HasValue);

        // Continuations run asynchronously, so the awaiting code does not run inside the
        // PropertyChanged handler, which then sleeps.
        var shown = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        viewModel.PropertyChanged += (_, e) =>
        {
            // the view takes a moment to draw the first value: the requester's own first value
            // to the view model arrives meanwhile
            if (e.PropertyName == nameof(viewModel.Value) && viewModel.Value is not null && shown.TrySetResult())
                System.Threading.Thread.Sleep(500);
        };
        await viewModel.InitializeAsync(default);
        await shown.Task.WaitAsync(TimeSpan.FromSeconds(30));
        // The extra second gives any later update time to clear Value before it is checked.
        await Task.Delay(1000);

        // With no datum loaded there is no reference span, and the primary value must still stand.
        Assert.Null(session.DatumSpan.Value);
        Assert.NotNull(viewModel.Value);
        // Keeps the loaded channel reachable to this point, so it cannot be collected while the
        // view model uses its requester.
        GC.KeepAlive(channel);
    }

    [Fact]
    public async Task ValueRequestsForOneTagUnderTwoAliasesGetTheirOwnRequesters()
    {
        await using var presenter = new PresenterTestData();
        var (scope, session) = (presenter.Scope, presenter.Session);
        await session.UpdatePrimarySpanAsync(await presenter.Data.CircuitOutingAsync(40, 36, 38));
        var repository = scope.Resolve<ChannelRequesterRepositoryFactory>()(session.PrimarySpan.Value.OutingDataSpan);
        var configuration = scope.Resolve<ChannelDataUnitConfigurationFactory>();

        // The two configurations share the first tag and the unit and differ only in the second
        // tag, which is part of configuration equality.
        var speed = await repository.GetValueRequesterAsync(configuration(ChannelTags.Speed.Value, ChannelTags.Speed.Value, UnitTags.Mps));
        var gpsSpeed = await repository.GetValueRequesterAsync(configuration(ChannelTags.Speed.Value, ChannelTags.GpsSpeed.Value, UnitTags.Mps));

        Assert.NotNull(speed);
        // Requesters are kept per configuration, so a second alias must not reuse the first
        // requester.
        Assert.NotSame(speed, gpsSpeed);
    }

    [Fact]
    public async Task SubRangeStatisticComparisonGivesTheStatisticOfBothSubRanges()
    {
        await using var presenter = new PresenterTestData();
        var (data, scope, session) = (presenter.Data, presenter.Scope, presenter.Session);
        await session.UpdatePrimaryAndDatumSpansAsync(await data.CircuitOutingAsync(40, 36, 38), await data.CircuitOutingAsync(39, 37, 41));
        var primary = session.PrimarySpan.Value.OutingDataSpan;
        var reference = session.DatumSpan.Value.OutingDataSpan;

        // The max statistic of speed is compared between the primary and reference sub-ranges, in
        // m/s.
        var comparison = await session.SubRangeStatisticComparisonContextRepository.TryLoadSubRangeStatisticComparisonAsync(primary, reference,
            scope.Resolve<MaxStatisticDescriptorFactory>()(ChannelTags.Speed.Value), UnitTags.Mps);
        Assert.True(comparison.IsPrimaryValid && comparison.IsReferenceValid);
        var range = scope.Resolve<TimeRangeFactory>();
        // Both sub-ranges are 5–15 s into their laps; at constant lap speed the maximum equals the
        // lap speed.
        primary.SubRange.Value = range(primary.Range.Value.Start + TimeSpan.FromSeconds(5), primary.Range.Value.Start + TimeSpan.FromSeconds(15));
        reference.SubRange.Value = range(reference.Range.Value.Start + TimeSpan.FromSeconds(5), reference.Range.Value.Start + TimeSpan.FromSeconds(15));

        var value = await FirstAsync(comparison.Requester, v => v is not null && v.PrimaryValue.HasValue && v.ReferenceValue.HasValue);
        Assert.Equal(1000 / 36.0, Convert.ToDouble(value.PrimaryValue.BoxedValue), 3);
        Assert.Equal(1000 / 37.0, Convert.ToDouble(value.ReferenceValue.BoxedValue), 3);
    }

    [Fact]
    public async Task PlaybackControllerPlaysPausesSeeksAndStepsTheCursorAtItsRate()
    {
        await using var presenter = new PresenterTestData();
        var session = presenter.Session;
        await session.UpdatePrimarySpanAsync(await presenter.Data.ImportSampleRecordingAsync());
        var span = session.PrimarySpan.Value.OutingDataSpan;
        var playback = session.PrimarySpan.Value.PlaybackController;

        var seekTo = span.Range.Value.Start + TimeSpan.FromSeconds(2);
        // Seeking sets the span's cursor directly, before playback starts.
        await playback.SeekAsync(seekTo);
        Assert.Equal(seekTo, span.Cursor);

        // each timer tick of 50 ms moves the cursor by 100 ms at twice the speed
        playback.Rate = PlaybackRate.ForwardTwoTimes;
        var cursors = new List<TimeSpan>();
        var ticks = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        // Cursor changes come from the playback timer, so the list is locked and the third change
        // completes the wait.
        span.CursorChanged += (_, cursor) => { lock (cursors) { cursors.Add(cursor); if (cursors.Count == 3) ticks.TrySetResult(); } };
        playback.Play();
        Assert.Equal(PlaybackState.Playing, playback.State);
        await ticks.Task.WaitAsync(TimeSpan.FromSeconds(10));
        playback.Pause();
        Assert.Equal(PlaybackState.Paused, playback.State);

        lock (cursors)
        {
            // The first tick moves the cursor 100 ms past the seek point, and later ticks keep
            // that 100 ms step.
            Assert.Equal(seekTo + TimeSpan.FromMilliseconds(100), cursors[0]);
            Assert.Equal(TimeSpan.FromMilliseconds(100), cursors[2] - cursors[1]);
        }
        var paused = span.Cursor;
        // Two timer periods pass with no movement once the controller is paused.
        await Task.Delay(200);
        Assert.Equal(paused, span.Cursor);
    }

    private static async Task<T> FirstAsync<T>(IOutingValueRequester<T> requester, Func<T, bool> match)
    {
        // Continuations run asynchronously, so the awaiting code does not run inside the
        // requester's event.
        var value = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Null values are skipped before the predicate sees them, so a predicate can dereference
        // its argument.
        ValueChangedEventHandler<T> handler = (_, v, _) => { if (v is not null && match(v)) value.TrySetResult(v); };
        requester.ValueChanged += handler;
        // WaitAsync throws a TimeoutException after 30 s, and the finally always unsubscribes,
        // whether a value matched or not.
        try { return await value.Task.WaitAsync(TimeSpan.FromSeconds(30)); }
        finally { requester.ValueChanged -= handler; }
    }
}

/// <summary>
/// The presenter module in a scope of the analysis engine container, with the program's lifecycle
/// registration (GalriRa.Apex.Core) and a dispatcher that runs work at once.
/// </summary>
internal sealed class PresenterTestData : IAsyncDisposable
{
    public PresenterTestData()
    {
        // Data is created by its property initializer, which runs before this constructor body, so
        // its container already exists when the scope begins.
        Scope = Data.Container.BeginLifetimeScope(builder =>
        {
            builder.RegisterModule<AnalysisEnginePresenterModule>();
            builder.RegisterType<ImmediateDispatcher>().As<IDispatcher>();
            // The lifecycle service is taken from the proxying service and held as one instance
            // for the scope.
            builder.Register(c => c.Resolve<IProxyingLifecycleService>()).As<ILifecycleService>().SingleInstance();
        });
        Session = Scope.Resolve<IAnalysisSession>();
        // Every span the session sets, including nulls from a reset, is recorded for disposal.
        Session.PrimarySpan.ValueChanged += (_, e) => m_spans.Add(e.NewValue);
        Session.DatumSpan.ValueChanged += (_, e) => m_spans.Add(e.NewValue);
    }

    private readonly List<IOutingDataSpanContext> m_spans = new();

    public AnalysisTestData Data { get; } = new();

    public ILifetimeScope Scope { get; }

    public IAnalysisSession Session { get; }

    public async ValueTask DisposeAsync()
    {
        // a span reloads its distance domain in the background when its range changes: a read
        // waits for that to end before the container goes
        foreach (var span in m_spans.Where(s => s is not null))
            if (span.OutingDataSpan.ChannelDataDomain.Value is { } domain)
                await domain.GetDomainValueAtAsync(span.OutingDataSpan.Cursor);
        // The scope goes before the data, whose disposal deletes the storage directory the scope's
        // services use.
        await Scope.DisposeAsync();
        Data.Dispose();
    }
}
