/*
 * Checks the geo services resolved from GeoTestData's container. GPX files are imported and
 * exported in a round trip, distances and headings are measured between fixed coordinates, a
 * start-finish crossing is detected, and corners and straights are named automatically from one
 * lap of points. Tracks are also translated to and from stored documents, including a legacy
 * marker type code, and malformed GPX must be refused. Import turns a GPX string into a track
 * through the converter with fresh ids, and the two XML constants are extra fragments passed to
 * GeoTestData.Gpx.
 */
using System.IO;
using Autofac;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Gpx;
using GalriRa.Geo.Persistence.Translators;
using GalriRa.Geo.Tracks;
using GalriRa.Tags;
using Stored = GalriRa.Geo.Persistence.InternalDocuments;
using static Qualefen.Data.Math;

namespace GalriRa.Apex.Tests.Geo;

public class GeoModuleTests
{
    /// <summary>
    /// Gives the circuit type and one start-finish marker, whose end point 51.0001, 0.0004 is later
    /// read back as the marker's right point.
    /// </summary>
    private const string s_markers = """
        <type>com.qualefen.track.type.circuit</type>
        <extensions>
          <markers>
            <marker>
              <trackMarkerTypeTag>com.qualefen.track.marker.type.startfinish</trackMarkerTypeTag>
              <start lat="51.0001" lon="0.0002" />
              <end lat="51.0001" lon="0.0004" />
            </marker>
          </markers>
        </extensions>
        """;

    /// <summary>
    /// Names the segment Main straight with the straight type; with it the imported track has this
    /// single segment instead of the five automatic ones a plain lap produces.
    /// </summary>
    private const string s_straight = """
        <extensions>
          <name>Main straight</name>
          <trackSegmentTypeTag>com.qualefen.track.segment.type.straight</trackSegmentTypeTag>
        </extensions>
        """;

    /// <summary>
    /// Opens the GPX as a stream and converts it with two new ids; the name stays null unless one
    /// is passed.
    /// </summary>
    private static ITrack Import(IContainer container, string gpx, string name = null)
    {
        using var stream = GeoTestData.Stream(gpx);
        return container.Resolve<IGpxFileToTrackConverter>().Convert(stream, Guid.NewGuid(), Guid.NewGuid(), name);
    }

    [Fact]
    public async Task GpxImportAndExportRoundTripKeepsPointsMarkersAndName()
    {
        using var container = GeoTestData.Build();
        var lap = GeoTestData.Lap();
        var track = Import(container, GeoTestData.Gpx(lap, "Test Loop", s_markers, s_straight));

        // The exported GPX is rewound and imported again, and the loop checks points to 9
        // decimals, the marker and the name on both tracks.
        using var exported = new MemoryStream();
        await container.Resolve<ITrackToGpxFileConverter>().WriteAsync(exported, track);
        exported.Position = 0;
        var reimported = container.Resolve<IGpxFileToTrackConverter>().Convert(exported, Guid.NewGuid(), Guid.NewGuid());

        foreach (var t in new[] { track, reimported })
        {
            var definition = t.TrackDefinition.Value;
            Assert.Equal("Test Loop", t.Name.Value);
            Assert.Equal(TrackTypeTags.Circuit, definition.TrackTypeTag);
            var segment = Assert.Single(definition.Segments);
            Assert.Equal(("Main straight", TrackSegmentTypeTags.Straight), (segment.Name, segment.TrackSegmentTypeTag));
            Assert.Equal(lap.Count, segment.Points.Count);
            Assert.All(segment.Points.Zip(lap), p =>
            {
                Assert.Equal(p.Second.Lat, p.First.GpsPoint.LatitudeDegrees, 9);
                Assert.Equal(p.Second.Lon, p.First.GpsPoint.LongitudeDegrees, 9);
            });
            var marker = Assert.Single(definition.Markers);
            Assert.Equal(TrackMarkerTypeTags.StartFinishLine, marker.TrackMarkerTypeTag);
            // The marker's right point is compared after rounding to 9 decimals.
            Assert.Equal((51.0001, 0.0004), (Math.Round(marker.Right.LatitudeDegrees, 9), Math.Round(marker.Right.LongitudeDegrees, 9)));
        }

        // Track lengths agree to 6 decimals.
        Assert.Equal(track.TrackDefinition.Value.Length, reimported.TrackDefinition.Value.Length, 6);
    }

    [Fact]
    public void DistanceAndHeadingBetweenKnownCoordinates()
    {
        using var container = GeoTestData.Build();
        var point = container.Resolve<GpsPointSiFactory>();
        // Points take radians: the origin, one degree east along the equator, and 0.001 degrees
        // north.
        IGpsPoint origin = point(0, 0), east = point(0, DegreesToRadians(1)), north = point(DegreesToRadians(0.001), 0);

        // One degree of longitude along the equator is expected to measure 111,319.49 m, to 2
        // decimals.
        Assert.Equal(111_319.49, container.Resolve<IDistanceCalculator>().CalculateDistance(east, origin), 2);
        var heading = container.Resolve<IGpsHeadingCalculator>();
        // Headings are radians measured from north: east is π/2, north is 0 and due west is 3π/2,
        // so the result runs from 0 to 2π instead of going negative.
        Assert.Equal(Math.PI / 2, heading.CalculateHeading(origin, east), 9);
        Assert.Equal(0, heading.CalculateHeading(origin, north), 9);
        Assert.Equal(3 * Math.PI / 2, heading.CalculateHeading(east, origin), 9);
    }

    [Fact]
    public void IntersectionDetectorFindsTheStartFinishCrossing()
    {
        using var container = GeoTestData.Build();
        var point = container.Resolve<GpsPointSiFactory>();
        // Local helper that turns degrees into a point built from radians.
        IGpsPoint Degrees(double lat, double lon) => point(DegreesToRadians(lat), DegreesToRadians(lon));
        // The line runs east to west along latitude 51, while the path heads north and crosses it
        // between 50.9999 and 51.0003.
        var line = (Degrees(51, -0.0002), Degrees(51, 0.0002));
        var path = new[] { Degrees(50.9998, 0), Degrees(50.9999, 0), Degrees(51.0003, 0), Degrees(51.0004, 0) };

        var detector = container.Resolve<IntersectionDetectorFactory>()(path[0]);
        var (found, intersections) = detector.DetectIntersections(line, path);

        Assert.True(found);
        var crossing = Assert.Single(intersections);
        Assert.Same(path[1], crossing.PreviousPoint);
        // Latitude 51 lies 0.0001 into a 0.0004 step, giving a fraction of 0.25 past path[1].
        Assert.Equal(0.25, crossing.FractionBetweenPreviousAndNext, 3);
        Assert.Equal(51, crossing.IntersectionPoint.LatitudeDegrees, 6);
        // Starting past the line, the rest of the path crosses nothing, and success is false.
        Assert.False(detector.DetectIntersections(line, path.Skip(2)).success);
    }

    [Fact]
    public void OneLapOfPointsBuildsNamedCornersStraightsMarkersAndDirection()
    {
        using var container = GeoTestData.Build();
        // A plain lap with no extra fragments.
        var definition = Import(container, GeoTestData.Gpx(GeoTestData.Lap())).TrackDefinition.Value;

        Assert.Equal(TrackTypeTags.Circuit, definition.TrackTypeTag);
        Assert.Equal(TrackDirection.Clockwise, definition.TrackDirection);
        // Direction and length come from the lap's points; the length must fall between 645 and
        // 652.
        Assert.InRange(definition.Length, 645, 652);
        Assert.Equal(
            new[] { "Straight #-1", "Corner 1", "Straight 1-2", "Corner 2", "Straight 2-#" },
            definition.Segments.Select(s => s.Name));
        // Five alternating segments, with both corners turning right, which fits the clockwise
        // direction.
        Assert.Equal(
            new[] { TrackSegmentTypeTags.Straight, TrackSegmentTypeTags.CornerRight, TrackSegmentTypeTags.Straight, TrackSegmentTypeTags.CornerRight, TrackSegmentTypeTags.Straight },
            definition.Segments.Select(s => s.TrackSegmentTypeTag));
        Assert.Equal(TrackMarkerTypeTags.StartFinishLine, Assert.Single(definition.Markers).TrackMarkerTypeTag);

        // A file without a name gives a track without one, which can still be duplicated.
        var nameless = Import(container, GeoTestData.Gpx(GeoTestData.Lap()).Replace("<name>Test Loop</name>", ""));
        Assert.Null(nameless.Name.Value);
        // A clone keeps the definition length.
        Assert.Equal(definition.Length, nameless.Clone().TrackDefinition.Value.Length, 6);
    }

    [Fact]
    public void StoredDocumentTranslatorsRoundTripATrack()
    {
        using var container = GeoTestData.Build();
        var track = Import(container, GeoTestData.Gpx(GeoTestData.Lap(), "Test Loop", s_markers, s_straight));
        // Adding the PNG thumbnail's file name to the attachments makes the restored thumbnail
        // report as persisted.
        track.Attachments.TryAdd(track.Thumbnails.PngThumbnail.FileName);
        var translator = container.Resolve<ITrackTranslator>();

        // Translates to the stored form and back, then compares identity, name, flags, times, the
        // first segment's points and the first marker.
        var stored = translator.TranslateTo(track);
        var restored = translator.TranslateFrom(stored);

        Assert.Equal((track.Id, track.UserId, "Test Loop", track.Flags.Value, track.CreatedTime), (restored.Id, restored.UserId, restored.Name.Value, restored.Flags.Value, restored.CreatedTime));
        Assert.True(restored.Thumbnails.PngThumbnail.IsPersisted);
        Assert.Equal(track.TrackDefinition.Value.Segments[0].Points.Select(p => (p.GpsPoint.Latitude, p.GpsPoint.Longitude, p.Distance)),
                     restored.TrackDefinition.Value.Segments[0].Points.Select(p => (p.GpsPoint.Latitude, p.GpsPoint.Longitude, p.Distance)));
        var (marker, restoredMarker) = (track.TrackDefinition.Value.Markers[0], restored.TrackDefinition.Value.Markers[0]);
        Assert.Equal((marker.TrackMarkerTypeTag, marker.Left.Latitude, marker.Right.Longitude), (restoredMarker.TrackMarkerTypeTag, restoredMarker.Left.Latitude, restoredMarker.Right.Longitude));
    }

    [Fact]
    public void StoredMarkerWithoutTagReadsItsLegacyTypeCode()
    {
        using var container = GeoTestData.Build();
        // The stored marker has no tag, only the numeric TrackMarkerType.
        var stored = new Stored.TrackMarker { Left = new(), Right = new(), TrackMarkerType = (int)TrackMarkerType.StartFinish };

        // The translator maps the StartFinish code to the start-finish tag.
        var marker = container.Resolve<ITrackMarkerTranslator>().TranslateFrom(stored);

        Assert.Equal(TrackMarkerTypeTags.StartFinishLine, marker.TrackMarkerTypeTag);
    }

    /// <summary>
    /// Cases: a latitude of 91, a missing lat attribute, a non-numeric elevation, and a file with
    /// only one point; each must throw GpxParsingException.
    /// </summary>
    [Theory]
    [InlineData("<trkpt lat=\"91\" lon=\"0\">\n<ele>1</ele>\n</trkpt><trkpt lat=\"51\" lon=\"0\">\n</trkpt>")]
    [InlineData("<trkpt lon=\"0\">\n</trkpt><trkpt lat=\"51\" lon=\"0\">\n</trkpt>")]
    [InlineData("<trkpt lat=\"51\" lon=\"0\">\n<ele>high</ele>\n</trkpt><trkpt lat=\"51\" lon=\"0\">\n</trkpt>")]
    [InlineData("<trkpt lat=\"51\" lon=\"0\">\n</trkpt>")]
    public void MalformedGpxRaisesGpxParsingException(string points)
    {
        using var container = GeoTestData.Build();

        // An empty lap with the points injected as segment extras, so the raw fragments reach the
        // parser unchanged.
        Assert.Throws<GpxParsingException>(() => Import(container, GeoTestData.Gpx([], segmentExtras: points)));
    }
}
