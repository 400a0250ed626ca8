/*
 * Exercises the local outing repository and local storage through DataAccessTestData, whose
 * Resolve hands out the services under test. One outing goes through insert, fetch, update and
 * delete with all its parts checked. Bytes are overwritten at an offset inside an existing file.
 * Several outings are paged newest first and searched for a track's fastest and latest laps. Each
 * test creates and disposes its own DataAccessTestData, so no stored data carries from one test to
 * the next, and the class shares the LiteDB collection with the import and migration tests so they
 * never run at the same time.
 */
using System.Threading;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.LocalStorage.Records;
using Qualefen.Data;
using GalriRa.DataAccess.LocalStorage.Sessions;
using GalriRa.DataAccess.Storage;
using GalriRa.Tags.Overlays.Schema;
using Stored = GalriRa.DataAccess.InternalDocuments;

namespace GalriRa.Apex.Tests.DataAccess;

/// <summary>LiteDB 5.0.21 builds its shared type mappers unsafely across threads, so these run one at a time.</summary>
[Collection("LiteDB")]
public class DataAccessModuleTests
{
    /// <summary>
    /// Fixed UTC start time, so stored CreatedTime and timestamp properties can be compared
    /// exactly; the paging test shifts it by whole days to order outings.
    /// </summary>
    private static readonly DateTime s_morning = new(2024, 5, 1, 9, 0, 0, DateTimeKind.Utc);

    [Fact]
    public void OutingIsStoredFetchedUpdatedAndDeletedWithAllItsParts()
    {
        using var data = new DataAccessTestData();
        var repository = data.Resolve<ILocalOutingRepository>();
        var outing = data.FullOuting(s_morning, Guid.NewGuid());

        Assert.True(repository.Insert(outing));
        // A second insert of the same outing returns false, so Insert does not overwrite an
        // existing id.
        Assert.False(repository.Insert(outing));
        var (found, stored) = repository.TryGetById(outing.Id);

        Assert.True(found);
        // These expected values are what FullOuting fills in: the name, the highlight flag, the
        // favourite mark and the track id it was given.
        Assert.Equal(("Practice", GalriRa.DataAccess.Documents.OutingFlags.Highlight, true, outing.TrackId), (stored.Name.Value, stored.Flags.Value, stored.IsFavourite.Value, stored.TrackId));
        Assert.Equal((s_morning, TimeSpan.FromMinutes(5), outing.SourceTag), (stored.CreatedTime, stored.Duration, stored.SourceTag));
        // The outing id and start time are also kept as outing properties, read back by tag
        // through the typed TryGet.
        Assert.Equal(outing.Id, stored.OutingProperties.TryGet<Guid>("com.qualefen.outingproperty.outing.id").outingProperty.Value);
        Assert.Equal(new DateTimeOffset(s_morning), stored.OutingProperties.TryGet<DateTimeOffset>("com.qualefen.outingproperty.timestamp").outingProperty.Value);
        var channel = Assert.Single(stored.Channels.Values);
        Assert.Equal((DataType.SignedShort, 0.1, TimeSpan.FromMilliseconds(100), "com.qualefen.unit.velocity.mps"), (channel.RawDataType, channel.Gain, channel.Interval, channel.UnitTag.Value));
        // One bit-field channel holding one bit field, whose entries box the byte values 1 and 2.
        var gear = Assert.Single(Assert.Single(stored.BitFieldChannels.Values).BitFields.Values);
        Assert.Equal(new object[] { (byte)1, (byte)2 }, gear.BitFieldEntries.Select(e => e.BoxedValue));
        var record = Assert.Single(stored.EventGroups.TryGet("com.qualefen.event.lap.start").subDocument.Events);
        Assert.Equal((TimeSpan.FromSeconds(12), "com.qualefen.eventsource.beacon"), (record.Timestamp, record.Source.Tag));
        Assert.Equal(new byte[] { 1, 2 }, record.Information);
        Assert.Equal(TimeSpan.FromSeconds(3), Assert.Single(stored.VideoImages.Values).Position);
        Assert.Equal(new OverlayGroupTag("com.qualefen.overlaygroup.race"), stored.ActiveOverlayGroups.GetActiveAt(TimeSpan.FromSeconds(10)));
        // Latitude is compared to 12 decimal places rather than exactly.
        Assert.Equal(outing.MinimumPoint.Latitude, stored.MinimumPoint.Latitude, 12);

        // Changing the name on the fetched document and calling Update persists it, and a fresh
        // fetch shows the new name.
        stored.Name.Value = "Qualifying";
        Assert.True(repository.Update(stored));
        Assert.Equal("Qualifying", repository.TryGetById(outing.Id).document.Name.Value);

        Assert.True(repository.Delete(stored));
        // After Delete, Update of the same document reports false, and the repository lists
        // nothing.
        Assert.False(repository.Update(stored));
        Assert.False(repository.TryGetById(outing.Id).success);
        Assert.Empty(repository.GetAll());
    }

    [Fact]
    public async Task DataWrittenAtAnOffsetGoesIntoTheExistingFile()
    {
        using var data = new DataAccessTestData();
        var storage = data.Resolve<ILocalStorage>();
        // Writes four bytes to a relative path; the next write of one byte at offset 2 replaces
        // the third byte in place and keeps the length, so 1,2,3,4 becomes 1,2,9,4.
        Assert.True(await storage.WriteAsync("blocks/speed.b", new byte[] { 1, 2, 3, 4 }));

        Assert.True(await storage.WriteAsync("blocks/speed.b", 2, new byte[] { 9 }));
        Assert.Equal(new byte[] { 1, 2, 9, 4 }, await storage.ReadAllAsync("blocks/speed.b", CancellationToken.None));
    }

    [Fact]
    public void OutingsArePagedNewestFirstAndTheFastestLapOfATrackIsFound()
    {
        using var data = new DataAccessTestData();
        var repository = data.Resolve<ILocalOutingRepository>();
        var track = Guid.NewGuid();
        // Three outings on one track with laps of 95.2, 93.1 and 94.0 on days 0, 1 and 2, plus a
        // faster 80.0 lap on another track on day 5, which pages first by date but must not count
        // for this track.
        var outings = new[] { 95.2, 93.1, 94.0 }
            .Select((lap, i) => data.FullOuting(s_morning.AddDays(i), track, lap))
            .Append(data.FullOuting(s_morning.AddDays(5), Guid.NewGuid(), 80.0))
            .ToList();
        outings.ForEach(o => repository.Insert(o));

        // A seeking session keyed on CreatedTime, three per page, descending; the session keeps
        // the position, so each GetPaginated call continues after the last key it returned.
        var session = data.Resolve<ISeekingPaginationSessionFactory>()
            .Create<Stored.Outing>(nameof(Stored.Outing.CreatedTime), 3, PaginationSortOrder.Descending, o => o.CreatedTime);
        // Pages come out as day 5, day 2, day 1, then day 0 alone, then an empty page.
        Assert.Equal(new[] { outings[3].Id, outings[2].Id, outings[1].Id }, repository.GetPaginated(session).Select(o => o.Id));
        Assert.Equal(new[] { outings[0].Id }, repository.GetPaginated(session).Select(o => o.Id));
        Assert.Empty(repository.GetPaginated(session));

        // The fastest lap on the track is 93.1 from outings[1]; the 80.0 lap on the other track is
        // ignored.
        Assert.True(repository.TryGetFastestLapForTrackId(track, out TimedOuting fastest));
        Assert.Equal((93.1, outings[1].Id), (fastest.Time, fastest.Outing.Id));
        // Given outings[1], the id-only overload returns 94.0 from outings[2].
        Assert.True(repository.TryGetFastestLapForTrackId(track, outings[1], out TimedOutingId next));
        Assert.Equal((94.0, outings[2].Id), (next.Time, next.OutingId));
        Assert.False(repository.TryGetFastestLapForTrackId(Guid.NewGuid(), out TimedOutingId _));
        // The latest outing on the track is the day-2 one, outings[2], not the later outing on the
        // other track.
        Assert.True(repository.TryGetLatestOutingForTrackId(track, out var latest));
        Assert.Equal(outings[2].Id, latest.Id);
    }
}
