using Autofac;
using GalriRa.AnalysisEngine.Coaching.Modules;
using GalriRa.AnalysisEngine.Coaching.Sessions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.Apex.Tests.AnalysisEngine;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Sessions;
using GalriRa.Geo.Tracks;
using GalriRa.Tags;
using Qualefen.Data;
using Qualefen.TimeRegions;
using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;

namespace GalriRa.Apex.Tests.AnalysisEngineCoaching;

/// <summary>
/// Coaching through its own module in a scope of the analysis engine container, on a circuit
/// outing built in code: lap consistency needs laps that differ, and the sample recording's laps
/// are all alike.
/// </summary>
public class CoachingTests
{
    [Fact]
    public async Task LapsAreComparedWithTheBestLap()
    {
        using var data = new AnalysisTestData();
        await using var scope = data.Container.BeginLifetimeScope(builder => builder.RegisterModule<CoachingModule>());
        var session = await CoachingSessionAsync(data, scope, 40, 36, 38);

        // the 40 s and 38 s laps are 4 s and 2 s slower than the best (36 s)
        var laps = session.Current.Value!.LoadLapConsistency();
        Assert.Equal(new[] { -4.0, -2.0 }, laps.Select(l => System.Math.Round(l.Delta.TotalSeconds, 1)).OrderBy(d => d));
    }

    [Fact]
    public async Task ATrackSegmentHasTheStatisticsOfTheBestLap()
    {
        using var data = new AnalysisTestData();
        await using var scope = data.Container.BeginLifetimeScope(builder => builder.RegisterModule<CoachingModule>());
        var session = await CoachingSessionAsync(data, scope, 40, 36, 38);

        // the best lap is the outing's own 36 s lap, driven at 1000/36 m/s throughout
        var segments = await session.Current.Value!.LoadTrackSegmentConsistencyResultsAsync();
        Assert.NotEmpty(segments);
        var statistics = await session.Current.Value.LoadStatisticsAsync(new[] { ChannelTags.Speed.Value }, segments[0]);
        Assert.Equal(1000 / 36.0, Convert.ToDouble(statistics[ChannelTags.Speed.Value].BestLapOutingStatistics.Maximum!.Value.BoxedValue), 2);
    }

    /// <summary>
    /// Coaching loaded for an outing kept as the program keeps it once open: stored locally for its
    /// user, on a track generated from its fastest lap, with its fastest lap time calculated.
    /// </summary>
    private static async Task<ICoachingSession> CoachingSessionAsync(AnalysisTestData data, ILifetimeScope scope, params double[] lapSeconds)
    {
        var outing = await data.CircuitOutingAsync(lapSeconds);
        outing.IsLocal = true;
        scope.Resolve<IUserIdSession>().Update(outing.UserId);
        var outings = scope.Resolve<ILocalOutingRepository>();
        outings.Insert(outing);

        var provider = scope.Resolve<OutingDataProviderFactory>()(outing);
        await provider.InitializeAsync();
        var fastestLap = provider.OutingPrimaryTimeRegions.TryGetFastestLaps().laps.First();
        var (generated, definition) = await scope.Resolve<IOutingTrackDefinitionGenerator>().TryGenerateAsync(provider, fastestLap);
        Assert.True(generated);
        var track = scope.Resolve<TrackFactory>()("Loop", definition, Guid.Empty, Array.Empty<TrackSource>(), TrackFlags.CanModify | TrackFlags.CanDelete);
        track.IsLocal = true;
        scope.Resolve<ILocalRepository<ITrack, Track>>().Insert(track);
        outing.TrackId = track.Id;
        outings.Update(outing);
        provider = scope.Resolve<OutingDataProviderFactory>()(outing, trackDefinition: definition);
        await provider.InitializeAsync();
        Assert.True((await provider.TryLoadOutingPropertyAsync("com.qualefen.outingproperty.stat.fastestlaptime")).Item1);

        var session = scope.Resolve<ICoachingSession>();
        await session.LoadCoachingAsync(outing);
        return session;
    }
}
