/*
 * Checks the analysis engine end to end on the container and outings that AnalysisTestData builds:
 * the imported sample recording, or circuit outings with a 10 s standing start, laps at constant
 * speed and a stop, sampled at 10 Hz. Each fact loads a datum or comparison span, waits for its
 * distance domain where the result depends on it, then reads channels, statistics, events, laps,
 * tracks or cursors through the span's outing data provider. Interpolator selection is checked on
 * its own, without any outing.
 */
using GalriRa.AnalysisEngine;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.Tags;
using Qualefen.Data;
using Qualefen.TimeRegions;
using Math = System.Math;

namespace GalriRa.Apex.Tests.AnalysisEngine;

public class AnalysisEngineTests
{
    /// <summary>
    /// Times in these facts are offsets from the outing's start, so whole and fractional seconds
    /// convert directly.
    /// </summary>
    private static TimeSpan Seconds(double seconds) => TimeSpan.FromSeconds(seconds);

    [Fact]
    public async Task ChannelValuesOfTheSampleRecordingAreReadAtATimeAndOverARangeInterpolated()
    {
        using var data = new AnalysisTestData();
        var span = await data.Analysis.LoadDatumSpanAsync(await data.ImportSampleRecordingAsync());

        // The speed channel is stored as doubles, so the provider can be cast to the double-typed
        // interface.
        var speed = (IChannelDataProvider<double>)await span.OutingDataProvider.LoadChannelAsync(ChannelTags.Speed.Value);

        // half way between two samples, 0.1 s apart, the value is their mean
        async Task<double> SpeedAtAsync(double seconds) => (await speed.GetValueAtAsync(Seconds(seconds))).Value!.Value;
        Assert.Equal((await SpeedAtAsync(12.3) + await SpeedAtAsync(12.4)) / 2, await SpeedAtAsync(12.35), 9);
        // A step of 250 ms over 12–13 s includes both ends, so it gives five points, and the point
        // at 12.25 s must match a single read at that time.
        var values = await speed.GetValuesInRangeAsync(data.Resolve<TimeRangeFactory>()(Seconds(12), Seconds(13)), TimeSpan.FromMilliseconds(250)).ToListAsync();
        Assert.Equal(new[] { 12, 12.25, 12.5, 12.75, 13 }, values.Select(v => v.Time.TotalSeconds));
        Assert.Equal(await SpeedAtAsync(12.25), values[1].Value.Value!.Value, 9);
        // This only bounds the sample recording's speeds; it does not check exact values.
        Assert.All(values, v => Assert.InRange(v.Value.Value!.Value, 10, 70));
    }

    [Fact]
    public async Task TheTimeOfAStoredValueInABlockAfterAGapIsTheTimeOfItsSample()
    {
        using var data = new AnalysisTestData();
        // Lap times 40, 36 and 38 s only set the outing's length here; the counter channel written
        // below is the one read.
        var outing = await data.CircuitOutingAsync(40, 36, 38);
        // a counter of tenths of a second, recorded to 9.9 s and again from 15 s, so the second block follows a gap
        var tenths = Enumerable.Range(0, 100).Concat(Enumerable.Range(150, 150));
        // Writing an index gap (99 then 150) with no sample between 9.9 s and 15 s makes the
        // writer start a second block.
        await data.WriteChannelAsync(outing, "test.tenths", UnitTags.None, tenths.Select(i => (TimeSpan.FromMilliseconds(100 * i), (double)i)));
        var span = await data.Analysis.LoadDatumSpanAsync(outing);
        // The domain loads in the background, so it must finish before lookups by value.
        await span.ChannelDataDomain.Value!.EnsureLoadedAsync(default);

        var counter = (IChannelDataProvider<double>)await span.OutingDataProvider.LoadChannelAsync("test.tenths");

        // Value 200 is sample 200 of the second block, at 200 × 0.1 s = 20 s, with or without a
        // range.
        Assert.Equal(Seconds(20), await counter.GetTimeOfAsync(200.0));
        Assert.Equal(Seconds(20), await counter.GetTimeOfAsync(200.0, data.Resolve<TimeRangeFactory>()(Seconds(18), Seconds(22))));
        // a range that starts in the gap finds a value in the block, or in the gap between the blocks
        Assert.Equal(Seconds(20), await counter.GetTimeOfAsync(200.0, data.Resolve<TimeRangeFactory>()(Seconds(12), Seconds(22))));
        // In the gap, 125 lies between 99 at 9.9 s and 150 at 15 s, which rises 10 per second, so
        // its time is 9.9 + 26 / 10 = 12.5 s.
        Assert.Equal(Seconds(12.5), await counter.GetTimeOfAsync(125.0, data.Resolve<TimeRangeFactory>()(Seconds(12), Seconds(22))));
    }

    [Fact]
    public async Task LapsComeFromTheLapEventsAndTheFastestIsTheDatumRange()
    {
        using var data = new AnalysisTestData();
        var span = await data.LoadSpanAsync(true, 40, 36, 38);

        // Crossings at 10, 50, 86 and 124 s mark out the out-lap, three laps and the in-lap that
        // follows them.
        var laps = span.OutingDataProvider.PrimaryTimeRegions.Value;
        Assert.Equal(new[] { "Out-Lap", "Lap 1", "Lap 2", "Lap 3", "In-Lap" }, laps.Select(r => r.DisplayName));
        Assert.Equal(new[] { 40.0, 36, 38 }, laps.Where(r => r.Type == TimeRegionType.Lap).Select(r => Math.Round(r.Duration.TotalSeconds, 3)));
        // Of the laps of 40, 36 and 38 s, only Lap 2 is the fastest, so exactly one region comes
        // back.
        var (found, fastest) = laps.TryGetFastestLaps();
        Assert.True(found);
        Assert.Equal("Lap 2", Assert.Single(fastest!).DisplayName);
    }

    [Fact]
    public async Task ALapEndRecordedTwiceLosesNoLap()
    {
        using var data = new AnalysisTestData();
        var outing = await data.CircuitOutingAsync(40, 36, 38);
        var (_, lapEnds) = outing.EventGroups.TryGet("com.qualefen.event.lap.end");
        // Appending the first lap-end event again (the crossing at 50 s) puts a duplicate into the
        // group before the span is loaded.
        lapEnds.Add(lapEnds.Events[0]);
        var span = await data.Analysis.LoadDatumSpanAsync(outing);
        await span.ChannelDataDomain.Value!.EnsureLoadedAsync(default);

        var laps = span.OutingDataProvider.PrimaryTimeRegions.Value;
        Assert.Equal(new[] { 40.0, 36, 38 }, laps.Where(r => r.Type == TimeRegionType.Lap).Select(r => Math.Round(r.Duration.TotalSeconds, 3)));
    }

    [Fact]
    public async Task MinMaxAndAverageOfAChannelOverARange()
    {
        using var data = new AnalysisTestData();
        var span = await data.LoadSpanAsync(true, 40, 36, 38);
        var standingStart = data.Resolve<TimeRangeFactory>()(TimeSpan.Zero, Seconds(10));

        async Task<double> StatisticAsync(IStatisticDescriptor descriptor)
            => (await (await span.OutingDataProvider.LoadStatisticProviderAsync(descriptor, default)).GetStatisticAsync(standingStart)).AsDouble();

        // Over 0–10 s the outing accelerates steadily from 0 to 50 m/s, so the minimum is 0, the
        // maximum 50 and the mean of the linear ramp 25.
        Assert.Equal(0, await StatisticAsync(data.Resolve<MinStatisticDescriptorFactory>()(ChannelTags.Speed.Value)), 6);
        Assert.Equal(50, await StatisticAsync(data.Resolve<MaxStatisticDescriptorFactory>()(ChannelTags.Speed.Value)), 6);
        Assert.Equal(25, await StatisticAsync(data.Resolve<AverageStatisticDescriptorFactory>()(ChannelTags.Speed.Value)), 3);
    }

    [Fact]
    public async Task MathChannelsGiveTheLapDistanceAndTheTimeDeltaToTheDatum()
    {
        using var data = new AnalysisTestData();
        // The datum's track is only needed for the comparison's math channels; the span itself is
        // not used.
        await data.LoadSpanAsync(true, 40, 36, 38);
        var comparison = await data.LoadSpanAsync(false, 40, 40, 38);

        var lapDistance = (IChannelDataProvider<double>)await comparison.OutingDataProvider.LoadChannelAsync(ChannelTags.GpsLapDistance.Value);
        // At 70 s the comparison is 20 s into its 40 s second lap at 25 m/s, which is 500 m round
        // the 1000 m loop.
        Assert.InRange((await lapDistance.GetValueAtAsync(Seconds(70))).Value!.Value, 490, 510);

        // the second lap is 4 s slower than the datum's, so half way round it is 2 s down
        var timeDelta = (IChannelDataProvider<double>)await comparison.OutingDataProvider.LoadChannelAsync(ChannelTags.TimeDelta.Value);
        // The datum's 36 s lap covers 500 m in 18 s, and the comparison takes 20 s, so the delta
        // is 2 s.
        Assert.Equal(2, (await timeDelta.GetValueAtAsync(Seconds(70))).Value!.Value, 1);
    }

    [Fact]
    public async Task MotionThresholdEventsAreDetectedFromSpeedAndDistance()
    {
        using var data = new AnalysisTestData();
        var span = await data.LoadSpanAsync(true, 40, 36, 38);

        // The range covers the whole outing, from its start to the provider's duration.
        var events = await (await span.OutingDataProvider.LoadEventGroupAsync("com.qualefen.event.motionthreshold"))
            .GetEventsAsync(data.Resolve<TimeRangeFactory>()(TimeSpan.Zero, span.OutingDataProvider.Duration)).ToListAsync();

        // Events are keyed by the last part of their group tag, and only the first event of each
        // group is kept, rounded to 0.1 s.
        var times = events.GroupBy(e => e.GroupTag.Split('.').Last()).ToDictionary(g => g.Key, g => Math.Round(g.First().Time.TotalSeconds, 1));
        // At 5 m/s² the car reaches 60 mph (about 26.8 m/s) after 5.36 s, rounded to 5.4.
        Assert.Equal(5.4, times["60mphup"]);
        // Distance on the ramp is 2.5·t², so 200 m is reached at √80 ≈ 8.94 s.
        Assert.Equal(8.9, times["200m"]);
        // The stop ends the outing, so the halt event falls at its duration, to the nearest
        // second.
        Assert.Equal(span.OutingDataProvider.Duration.TotalSeconds, times["halt"], 0);
    }

    [Fact]
    public async Task ATrackFromTheFastestLapGivesCircuitLapsToTheComparisons()
    {
        using var data = new AnalysisTestData();
        var datum = await data.LoadSpanAsync(true, 40, 36, 38);

        // The datum's range is its fastest lap (36 s), and the track is generated from that lap's
        // GPS path.
        var (generated, track) = await data.Resolve<IOutingTrackDefinitionGenerator>().TryGenerateAsync(datum.OutingDataProvider, datum.Range.Value);
        Assert.True(generated);
        Assert.Contains(track!.Markers, m => m.TrackMarkerTypeTag == TrackMarkerTypeTags.StartFinishLine);

        // In Datum mode, spans loaded after this split their laps against the datum's track.
        await data.Analysis.UpdateTimeRegionsAsync(AnalysisTimeRegionCalculationMode.Datum);
        var comparison = await data.LoadSpanAsync(false, 41, 37, 39);
        var laps = comparison.OutingDataProvider.PrimaryTimeRegions.Value;
        // Laps split on the generated start/finish line are compared only to whole seconds, unlike
        // the event laps above.
        Assert.Equal(new[] { 41.0, 37, 39 }, laps.Where(r => r.Type == TimeRegionType.Lap).Select(r => Math.Round(r.Duration.TotalSeconds)));
    }

    [Fact]
    public async Task ADatumLoadedInDatumModeGivesItsTrackToTheComparisonsAlreadyLoaded()
    {
        using var data = new AnalysisTestData();
        await data.Analysis.UpdateTimeRegionsAsync(AnalysisTimeRegionCalculationMode.Datum);
        // Without a datum loaded yet, the comparison in Datum mode has no track to take.
        var comparison = await data.LoadSpanAsync(false, 41, 37, 39);
        Assert.Null(comparison.OutingDataProvider.Track.Value);

        await data.LoadSpanAsync(true, 40, 36, 38);
        // Loading the datum recalculates the comparison in the background, so the comparison's
        // domain load must finish before its track is read.
        await comparison.ChannelDataDomain.Value!.EnsureLoadedAsync(default);

        Assert.NotNull(comparison.OutingDataProvider.Track.Value);
    }

    [Fact]
    public async Task TheComparisonSynchronizerKeepsTheComparisonCursorsInStep()
    {
        using var data = new AnalysisTestData();
        await data.LoadSpanAsync(true, 40, 36, 38);
        var first = await data.LoadSpanAsync(false, 40, 36, 38);
        var second = await data.LoadSpanAsync(false, 41, 37, 39);

        // Ranges are the fastest laps, starting at 50 s and 51 s, so the synchronizer matches the
        // offset into each range rather than the outing time.
        first.Cursor = first.Range.Value.Start + Seconds(12);

        Assert.Equal(second.Range.Value.Start + Seconds(12), second.Cursor);
    }

    [Fact]
    public void InterpolatorsFollowTheModeAndTheDataType()
    {
        using var data = new AnalysisTestData();
        var selector = data.Resolve<IInterpolatorSelector>();

        // Linear interpolation of integers halfway between 10 and 20 gives 15.
        Assert.Equal(15, selector.Select(InterpolationMode.Linear, DataType.SignedInteger, null, null).Interpolate(10, 20, Seconds(0), Seconds(2), Seconds(1)));
        // Sample-and-hold keeps the earlier value, even three quarters of the way to the next
        // sample.
        Assert.Equal(10.0, selector.Select(InterpolationMode.SampleAndHold, DataType.Double, null, null).Interpolate(10.0, 20.0, Seconds(0), Seconds(2), Seconds(1.5)));

        // a heading goes the short way round, through 0, and the time of a value is found the same way
        var heading = selector.Select(InterpolationMode.Modulo, DataType.Double, 0.0, 360.0);
        // From 350 to 10 in the 0–360 range, the short way is +20, so halfway is 360, which wraps
        // to 0.
        Assert.Equal(0.0, (double)heading.Interpolate(350.0, 10.0, Seconds(0), Seconds(2), Seconds(1)), 9);
        // The inverse finds 5 at 15 of those 20 degrees, so at 1.5 s of 2 s.
        Assert.Equal(Seconds(1.5), heading.Interpolate(Seconds(0), Seconds(2), 350.0, 10.0, 5.0));
        // There is no linear interpolator for strings, so selecting one throws.
        Assert.Throws<NotSupportedException>(() => selector.Select(InterpolationMode.Linear, DataType.String, null, null));
    }
}
