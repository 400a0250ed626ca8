/*
 * Checks an attachment collection keyed by name, and how a track converted from GPX marks its
 * thumbnail persisted and guards Update and Archived. Both tests resolve their services from the
 * container that GeoTestData builds.
 */
using Autofac;
using GalriRa.Apex.Tests.Geo;
using GalriRa.Geo.Gpx;
using GalriRa.Persistence.Documents;

namespace GalriRa.Apex.Tests.Persistence;

public class PersistenceModuleTests
{
    [Fact]
    public void AttachmentsAreKeyedByNameAndMarkTheDocumentsThumbnailsPersisted()
    {
        using var container = GeoTestData.Build();
        var attachments = container.Resolve<IAttachmentsCollectionFactory>().Create();

        Assert.True(attachments.TryAdd("notes.txt"));
        // A second add under an existing name fails, and the first entry keeps version 1 rather
        // than taking 2.
        Assert.False(attachments.TryAdd(new Attachment("notes.txt", 2)));
        Assert.Equal((true, 1), (attachments.TryGet("notes.txt").Found, attachments["notes.txt"].Version));
        // A whitespace name throws instead of returning false.
        Assert.Throws<ArgumentException>(() => attachments.TryAdd(" "));

        using var gpx = GeoTestData.Stream(GeoTestData.Gpx(GeoTestData.Lap()));
        var track = container.Resolve<IGpxFileToTrackConverter>().Convert(gpx, "Loop", Guid.NewGuid());
        var thumbnail = track.Thumbnails.SvgThumbnail;
        // The thumbnail's file name is the track id in D format followed by _thumbnail.svg.
        Assert.Equal($"{track.Id:D}_thumbnail.svg", thumbnail.FileName);
        Assert.False(thumbnail.IsPersisted);
        // Adding an attachment with that name is what turns IsPersisted to true.
        track.Attachments.TryAdd(thumbnail.FileName);
        Assert.True(thumbnail.IsPersisted);
    }

    [Fact]
    public void UpdateTakesStateOnlyFromTheSameDocument()
    {
        using var container = GeoTestData.Build();
        using var gpx = GeoTestData.Stream(GeoTestData.Gpx(GeoTestData.Lap()));
        var track = container.Resolve<IGpxFileToTrackConverter>().Convert(gpx, "Loop", Guid.NewGuid());
        var raised = 0;
        track.ArchivedChanged += (_, _) => raised++;

        // The test expects Update to reject a clone as a different document.
        Assert.Throws<ArgumentException>(() => track.Update(track.Clone()));
        track.Archived = true;
        // Setting the same value again raises no second event.
        track.Archived = true;
        Assert.Equal(1, raised);
    }
}
