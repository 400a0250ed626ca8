/*
 * Generates track thumbnails from a GPS lap through the media module, in a child scope of the data
 * access container that adds the drawing and media modules. LapPath converts the shared lap from
 * degrees to radians and asks the path generator to fit it between its minimum and maximum
 * corners, which yields image coordinates. The tests write PNG and SVG files into local storage,
 * inspect the decoded PNG's size and pixels, and check the path's margin and argument validation.
 * Each test instance owns its own container and temp folder, and disposes the scope before them.
 */
using System.IO;
using Autofac;
using GalriRa.Apex.Tests.DataAccess;
using GalriRa.Apex.Tests.Geo;
using GalriRa.DataAccess.Media;
using GalriRa.DataAccess.Media.Thumbnails;
using GalriRa.DataAccess.Storage;
using GalriRa.Drawing;
using GalriRa.Geo.Geodetics;
using SkiaSharp;

namespace GalriRa.Apex.Tests.DataAccessMedia;

/// <summary>
/// Track thumbnails through the media module, on the data access container (local storage in a
/// temporary folder) with the drawing module added.
/// </summary>
public sealed class ThumbnailTests : IDisposable
{
    private readonly DataAccessTestData m_data = new();
    private readonly ILifetimeScope m_scope;

    public ThumbnailTests()
    {
        m_scope = m_data.Container.BeginLifetimeScope(builder =>
        {
            builder.RegisterModule<DrawingModule>();
            builder.RegisterModule<GalriRaDataAccessMediaModule>();
        });
    }

    public void Dispose()
    {
        m_scope.Dispose();
        m_data.Dispose();
    }

    [Fact]
    public void WritesPngAndSvgThumbnailsOfAGpsPathIntoLocalStorage()
    {
        var path = LapPath();
        var storage = m_scope.Resolve<ILocalStorage>();

        Assert.True(m_scope.Resolve<IPngThumbnailImageGenerator>().TryGenerateAndPersist(path, "lap.png"));
        using (var bitmap = SKBitmap.Decode(storage.GetFilePath("lap.png")))
        {
            Assert.Equal((256, 256), (bitmap.Width, bitmap.Height));
            // The start marker is drawn in red over the track.
            Assert.Equal(SKColors.Red, bitmap.GetPixel((int)path[0].X, (int)path[0].Y));
        }

        Assert.True(m_scope.Resolve<ISvgThumbnailImageGenerator>().TryGenerateAndPersist(path, "lap.svg"));
        Assert.Contains("<svg", File.ReadAllText(storage.GetFilePath("lap.svg")));
    }

    [Fact]
    public void DrawsTheTrackAsALineAndLeavesTheInsideOfTheLapClear()
    {
        var path = LapPath();

        Assert.True(m_scope.Resolve<IPngThumbnailImageGenerator>().TryGenerateAndPersist(path, "lap.png"));
        using var bitmap = SKBitmap.Decode(m_scope.Resolve<ILocalStorage>().GetFilePath("lap.png"));
        // The middle of the loop lies well away from the track line, so it keeps the transparent
        // background.
        Assert.Equal(0, bitmap.GetPixel((int)path.Average(point => point.X), (int)path.Average(point => point.Y)).Alpha);
    }

    [Fact]
    public void FitsThePathInsideTheMarginAndRejectsInvertedBounds()
    {
        // Every fitted point lies between 21 and 235 on both axes, that is, inside the 256-pixel
        // image with about 21 pixels kept clear on each side.
        Assert.All(LapPath(), point => Assert.True(point.X is >= 21 and <= 235 && point.Y is >= 21 and <= 235));
        // An empty point list with inverted numeric bounds must throw ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => m_scope.Resolve<IThumbnailPathGenerator>().CreatePath([], 1, 0, 0, 1));
    }

    private IReadOnlyList<CartesianPoint> LapPath()
    {
        var gpsPoint = m_scope.Resolve<GpsPointSiFactory>();
        // GeoTestData.Lap returns degrees but the GPS point factory is given radians, hence the PI
        // / 180 factor; elevation is zero.
        var lap = GeoTestData.Lap().Select(point => gpsPoint(point.Lat * Math.PI / 180, point.Lon * Math.PI / 180, 0)).ToList();
        // The corners are the smallest and largest latitude and longitude, each taken separately,
        // so the box just encloses the lap.
        return m_scope.Resolve<IThumbnailPathGenerator>().CreatePath(
            lap,
            gpsPoint(lap.Min(point => point.Latitude), lap.Min(point => point.Longitude), 0),
            gpsPoint(lap.Max(point => point.Latitude), lap.Max(point => point.Longitude), 0));
    }
}
