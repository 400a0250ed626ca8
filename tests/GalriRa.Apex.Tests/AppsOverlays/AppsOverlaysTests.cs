/*
 * Checks that the overlays module, registered in a child scope of the Apps test container, exposes
 * the session's unit scheme, finds an outing's track once one exists, and computes the outing's
 * lap regions. The test builds a three-lap circuit outing, sets the session user and primary span,
 * generates and persists a track from the fastest lap, and points the outing at that track before
 * asking for time regions. Replacing the track id with a fresh GUID afterwards makes the
 * calculation fail.
 */
using Autofac;
using GalriRa.Apex.Tests.Apps;
using GalriRa.Apps.Overlays;
using GalriRa.Apps.Services;
using GalriRa.Apps.Sessions;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Sessions;
using GalriRa.Geo.Tracks;
using GalriRa.Overlays;
using GalriRa.Overlays.Performance.Common.Providers;
using GalriRa.Tags;
using Qualefen.TimeRegions;

namespace GalriRa.Apex.Tests.AppsOverlays;

public class AppsOverlaysTests
{
    [Fact]
    public async Task ProvidersGiveTheSessionsUnitSchemeTheOutingsLapsAndItsTrack()
    {
        await using var apps = new AppsTestData();
        await using var scope = apps.Scope.BeginLifetimeScope(builder => builder.RegisterModule<AppsOverlaysModule>());
        var outing = await apps.Data.CircuitOutingAsync(40, 36, 38);

        var units = scope.Resolve<IOverlaysUnitSchemeProvider>();
        apps.Resolve<IUnitSchemeSession>().Update(UnitSchemeTags.US);
        Assert.Equal(UnitSchemeTags.US, units.UnitSchemeTag.Value);

        var tracks = scope.Resolve<ITrackProvider>();
        // Before a track is generated and the outing's TrackId is set, no track can be found for
        // the outing.
        Assert.False(tracks.TryGetTrackFor(outing).Success);
        apps.Resolve<IUserIdSession>().Update(outing.UserId);
        apps.Resolve<ILocalOutingRepository>().Insert(outing);
        var session = apps.Resolve<IAnalysisSession>();
        await session.UpdatePrimarySpanAsync(outing);
        var provider = session.PrimarySpan.Value.OutingDataProvider;
        // The user id and the stored outing are put in place before the primary span is updated,
        // and the track is built from the first of the fastest laps reported by the span's
        // provider.
        var (_, track) = await apps.Resolve<ITracksService>().TryGenerateAndPersistTrackAsync("Loop", provider,
            provider.PrimaryTimeRegions.Value.TryGetFastestLaps().Item2.First(), [new TrackSource("com.qualefen.test", new Version(1, 0, 0, 0))]);
        outing.TrackId = track.Id;
        Assert.Equal(track.Id, tracks.TryGetTrackFor(outing).Track.Id);

        var regions = await scope.Resolve<IPrimaryTimeRegionProvider>().CalculateAync(outing);
        // Lap durations are rounded to milliseconds so that they compare exactly with the 40, 36
        // and 38 seconds the outing was built from.
        Assert.Equal(new[] { 40.0, 36, 38 },
            regions.Where(r => r.Type == TimeRegionType.Lap).Select(r => Math.Round(r.Duration.TotalSeconds, 3)));

        // a calculation failure (here the outing's track is gone) surfaces as the provider's own exception
        outing.TrackId = Guid.NewGuid();
        await Assert.ThrowsAsync<PrimaryTimeRegionProviderException>(() => scope.Resolve<IPrimaryTimeRegionProvider>().CalculateAync(outing).AsTask());
    }
}
