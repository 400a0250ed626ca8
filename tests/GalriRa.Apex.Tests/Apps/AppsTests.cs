/*
 * Checks the Apps services as the program's modules join them, over storage and settings held by
 * AppsTestData: settings persistence, the unit scheme, primary time regions, track generation and
 * updating, deletions and migrations. Most facts build a circuit outing or import the sample
 * recording through the shared analysis data, store it in the local repositories, and then act on
 * it through a service. OutingAndTrackAsync makes the usual starting point: the outing stored
 * under its own user, loaded as the primary span, and a track generated and stored from its
 * fastest lap. Migrations are resolved in a child scope that adds the migrations module and an
 * assembly to read the version from.
 */
using System.IO;
using System.Threading;
using Autofac;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.Apps.Modules;
using GalriRa.Apps.Services;
using GalriRa.Apps.Sessions;
using GalriRa.Apps.Settings;
using GalriRa.Apps.TimeRegions;
using GalriRa.Apps.Tracks;
using GalriRa.Apps.Operations;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Sessions;
using GalriRa.DataAccess.Storage;
using GalriRa.Geo.Tracks;
using GalriRa.Tags;
using Qualefen.TimeRegions;
using TrackDocument = GalriRa.Geo.Persistence.InternalDocuments.Track;

namespace GalriRa.Apex.Tests.Apps;

/// <summary>
/// The Apps services as the program's modules join them, on circuit outings built in code (three
/// laps of 40, 36 and 38 s between an out-lap and an in-lap).
/// </summary>
public class AppsTests
{
    [Fact]
    public async Task SettingsPersistInTheStoreAndResetToTheirDefaults()
    {
        await using var apps = new AppsTestData();
        // A fresh store holds no consent, so the setting starts at its default of false.
        var consent = apps.Resolve<IAppSettingsService>().GetBool(AppSettings.TrackingConsentGiven);
        Assert.False(consent.Value);

        consent.Update(true);
        // A second AppsTestData over the same settings store stands for a restart, and it must
        // read the stored true.
        await using (var restarted = new AppsTestData(apps.Settings))
            Assert.True(restarted.Resolve<IAppSettingsService>().GetBool(AppSettings.TrackingConsentGiven).Value);

        consent.ResetToDefault();
        Assert.False(consent.Value);
        // Resetting removes the key from the store rather than writing the default value.
        Assert.False(apps.Settings.Values.ContainsKey(AppSettings.TrackingConsentGiven));
    }

    [Fact]
    public async Task ChangingTheUnitSchemeUpdatesTheAnalysisSessionUnits()
    {
        await using var apps = new AppsTestData();
        var session = apps.Resolve<IAnalysisSession>();
        // The session must be initialized before it follows the unit scheme.
        await session.InitializeAsync();

        // One update of the unit scheme session reaches both the analysis session and the stored
        // setting.
        apps.Resolve<IUnitSchemeSession>().Update(UnitSchemeTags.US);
        Assert.Equal(UnitSchemeTags.US, session.UnitSchemeTag.Value);
        Assert.Equal(UnitSchemeTags.US, apps.Resolve<IAppSettingsService>().UnitSchemeTag.Value);
    }

    [Fact]
    public async Task PrimaryTimeRegionsAreTheOutingsLapsAndFailWhenItsTrackIsMissing()
    {
        await using var apps = new AppsTestData();
        var calculator = apps.Resolve<IPrimaryTimeRegionCalculator>();
        var outing = await apps.Data.CircuitOutingAsync(40, 36, 38);

        // An outing with no track gives laps from its lap events: 40, 36 and 38 s.
        var laps = await calculator.CalculateAync(outing);
        Assert.Equal(new[] { 40.0, 36, 38 }, laps.Where(r => r.Type == TimeRegionType.Lap).Select(r => Math.Round(r.Duration.TotalSeconds, 3)));

        // A track id with no stored track makes the calculator fail rather than fall back to the
        // lap events.
        outing.TrackId = Guid.NewGuid();
        // The calculator returns a ValueTask, which is turned into a Task so ThrowsAsync can await
        // it.
        var failure = await Assert.ThrowsAsync<PrimaryTimeRegionCalculationException>(() => calculator.CalculateAync(outing).AsTask());
        Assert.Equal(PrimaryTimeRegionCalculationFailure.TrackNotFound, failure.PrimaryTimeRegionCalculationFailure);
    }

    [Fact]
    public async Task TheSampleRecordingLoadsWithItsLapsAndATrackFromTheFastestSplitsThemAgain()
    {
        await using var apps = new AppsTestData();
        var outing = await apps.Data.ImportSampleRecordingAsync();
        var session = apps.Resolve<IAnalysisSession>();
        await session.UpdatePrimarySpanAsync(outing);
        var provider = session.PrimarySpan.Value.OutingDataProvider;
        var laps = provider.PrimaryTimeRegions.Value;
        Assert.Equal(new[] { "Out-Lap", "Lap 1", "Lap 2", "Lap 3", "In-Lap" }, laps.Select(r => r.DisplayName));
        var (found, fastest) = laps.TryGetFastestLaps();
        Assert.True(found);
        // Every lap of the sample recording is 10 s, so the first fastest lap is 10 s.
        Assert.Equal(10, fastest.First().Duration.TotalSeconds, 3);

        // as the program loads an untracked outing: a track from the fastest lap, stored, and the
        // laps split again against it
        var (generated, definition) = await apps.Resolve<IOutingTrackDefinitionGenerator>().TryGenerateAsync(provider, fastest.First());
        Assert.True(generated);
        // An empty Guid and a single named source are passed in, and the flags let the track be
        // modified and deleted.
        var track = apps.Resolve<TrackFactory>()(fastest.First().DisplayName, definition, Guid.Empty, [new TrackSource("com.qualefen.test", new Version(1, 0, 0, 0))], TrackFlags.CanModify | TrackFlags.CanDelete);
        apps.Resolve<ILocalRepository<ITrack, TrackDocument>>().Insert(track, true);
        outing.TrackId = track.Id;
        // Track mode recalculates the laps against the stored track named by the outing's TrackId.
        await session.UpdateTimeRegionsAsync(AnalysisTimeRegionCalculationMode.Track);

        // The provider is read again after the recalculation, so the assertions see the span's
        // provider as it stands then.
        provider = session.PrimarySpan.Value.OutingDataProvider;
        Assert.Equal(definition.Length, provider.Track.Value.Length);
        // Split on the generated start/finish line, the laps are still 10 s each.
        Assert.Equal(new[] { 10.0, 10, 10 }, provider.PrimaryTimeRegions.Value.Where(r => r.Type == TimeRegionType.Lap).Select(r => Math.Round(r.Duration.TotalSeconds, 3)));
    }

    [Fact]
    public async Task TracksAreGeneratedWithThumbnailsAndTheUpdaterMovesOutingsOntoThem()
    {
        await using var apps = new AppsTestData();
        var (outing, track) = await OutingAndTrackAsync(apps);
        var storage = apps.Resolve<ILocalStorage>();
        var locator = apps.Resolve<IDocumentAttachmentLocator>();
        // Both thumbnails have files in local storage under the track's attachment names.
        Assert.All(new[] { track.Thumbnails.PngThumbnail, track.Thumbnails.SvgThumbnail },
            t => Assert.True(File.Exists(storage.GetFilePath(locator.GetAttachmentLocalStorageName(track.Id, t.FileName)))));

        var updater = apps.Resolve<ITrackUpdater>();
        var changes = new List<(Guid?, Guid?)>();
        updater.OutingsTrackChanged += (_, e) => changes.Add((e.OldValue, e.NewValue));
        // The outing has no track before the update, so the single change recorded is from null to
        // the track's id.
        await updater.TryUpdateOutingTrackAsync(track.Id, outing);
        // The stored copy of the outing is read back, so the new TrackId must have been persisted.
        Assert.Equal(track.Id, apps.Resolve<ILocalOutingRepository>().TryGetById(outing.Id).document.TrackId);
        Assert.Equal(new (Guid?, Guid?)[] { (null, track.Id) }, changes);

        // A clone is equal to the stored definition, so the update is given a longer track.
        var stored = track.TrackDefinition.Value;
        var definition = new TrackDefinition(stored.TrackTypeTag, stored.TrackDirection, stored.Length + 1,
            stored.MinimumPoint, stored.MaximumPoint, stored.CenterPoint, stored.Markers, stored.Segments);
        await updater.UpdateTrackAsync(track, definition);
        // The new definition instance itself is set on the track.
        Assert.Same(definition, track.TrackDefinition.Value);
    }

    [Fact]
    public async Task DeletingAnOutingRemovesItAndItsFiles()
    {
        await using var apps = new AppsTestData();
        var outing = await apps.Data.CircuitOutingAsync(40, 36, 38);
        var repository = apps.Resolve<ILocalOutingRepository>();
        // Inserting the outing stores it, while its channel files already exist from when they
        // were written.
        repository.Insert(outing);
        var files = outing.Attachments.Select(a => apps.Resolve<ILocalStorage>().GetFilePath(apps.Resolve<IDocumentAttachmentLocator>().GetAttachmentLocalStorageName(outing.Id, a))).ToList();
        Assert.All(files, f => Assert.True(File.Exists(f)));

        var delete = apps.Resolve<IOutingService>().RequestDeleteOperation(outing);
        await delete.DeleteAsync();
        // A completed deletion also marks the in-memory outing as archived.
        Assert.Equal((DeletionState.Completed, true), (delete.State, outing.Archived));
        Assert.False(repository.TryGetById(outing.Id).success);
        // Each attachment file is removed from local storage along with the record.
        Assert.All(files, f => Assert.False(File.Exists(f)));
    }

    [Fact]
    public async Task DeletingATrackDetachesItsOutings()
    {
        await using var apps = new AppsTestData();
        var (outing, track) = await OutingAndTrackAsync(apps);
        outing.TrackId = track.Id;
        // The link is stored, so the deletion has a stored outing to detach.
        apps.Resolve<ILocalOutingRepository>().Update(outing);

        var delete = apps.Resolve<ITracksService>().RequestDeleteOperation(track);
        await delete.DeleteAsync();
        Assert.Equal(DeletionState.Completed, delete.State);
        Assert.False(apps.Resolve<ITracksService>().TryGetTrackFor(outing).success);
        // After the deletion, the stored outing has no track id.
        Assert.Null(apps.Resolve<ILocalOutingRepository>().TryGetById(outing.Id).document.TrackId);
    }

    [Fact]
    public async Task DeletingAUserNoteRemovesItFromItsOuting()
    {
        await using var apps = new AppsTestData();
        var notes = apps.Resolve<IUserNotesService>();
        var outingId = Guid.NewGuid();
        // The note belongs to the current user and to an outing id that is never stored.
        var note = apps.Resolve<UserNoteFactory>()(apps.Resolve<IUserIdSession>().Current.Value, outingId, "Brake later into turn 2");
        apps.Resolve<ILocalUserNoteRepository>().Insert(note);
        Assert.Single(notes.GetUserNotesFor(outingId));

        await notes.RequestDeleteOperation(note).DeleteAsync();
        Assert.Empty(notes.GetUserNotesFor(outingId));
    }

    [Fact]
    public async Task AMigrationThatThrowsDoesNotStopTheRestAndIsNotReportedAsSuccessLater()
    {
        // the first start of this version after 0.9
        var settings = new MemorySettingsStorage();
        // A stored last-run version sets up the first start after an older version, so registered
        // migrations are due to run.
        settings.Values["LastRunVersion"] = "0.9.0.0";
        await using var apps = new AppsTestData(settings);
        // the program's assembly, which GalriRa.Apex.Core's AppModule registers for AssemblyInfoReader
        await using var scope = apps.Scope.BeginLifetimeScope(b =>
        {
            // The migrations module and an assembly to read the program version from are added in
            // a child scope, disposed before the data.
            b.RegisterModule<AppsMigrationsModule>();
            b.Register(_ => typeof(AppsTests).Assembly);
        });
        var migrations = scope.Resolve<IMigrationService>();
        var ran = new List<string>();
        // This migration throws; the service must go on to the next.
        migrations.Register(null, () => new Migration(() => throw new IOException("The database is locked.")));
        migrations.Register(null, () => new Migration(() => { ran.Add("second"); return true; }));

        // The run reports false because one migration failed, yet the second one has still run.
        Assert.False(await migrations.MigrateAsync());
        Assert.Equal(new[] { "second" }, ran);
        // A second run still reports false and does not repeat the migration that succeeded.
        Assert.False(await migrations.MigrateAsync());
        Assert.Single(ran);
    }

    private sealed class Migration(Func<bool> migrate) : Qualefen.Data.IMigrationActivity
    {
        /// <summary>
        /// Because this method is not async, a throw from migrate comes straight out of
        /// MigrateAsync rather than inside a faulted Task.
        /// </summary>
        public Task<bool> MigrateAsync(CancellationToken cancellationToken = default) => Task.FromResult(migrate());
    }

    /// <summary>A stored outing and a track generated and stored from its fastest lap.</summary>
    private static async Task<(IOuting, ITrack)> OutingAndTrackAsync(AppsTestData apps)
    {
        var outing = await apps.Data.CircuitOutingAsync(40, 36, 38);
        // the program's user owns the outings it imports
        apps.Resolve<IUserIdSession>().Update(outing.UserId);
        apps.Resolve<ILocalOutingRepository>().Insert(outing);
        var session = apps.Resolve<IAnalysisSession>();
        await session.UpdatePrimarySpanAsync(outing);
        var provider = session.PrimarySpan.Value.OutingDataProvider;
        var (_, fastest) = provider.PrimaryTimeRegions.Value.TryGetFastestLaps();

        // The track is named "Loop" and generated from the fastest lap of the primary span's laps.
        var (success, track) = await apps.Resolve<ITracksService>().TryGenerateAndPersistTrackAsync("Loop", provider, fastest.First(), [new TrackSource("com.qualefen.test", new Version(1, 0, 0, 0))]);
        Assert.True(success);
        return (outing, track);
    }
}
