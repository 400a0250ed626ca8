/*
 * Supplies Geo test fixtures: a container with the core, XML, persistence and Geo modules, a
 * synthetic lap of GPS coordinates, and GPX 1.1 text built from any list of coordinates. Lap
 * generates the track in metres on a flat local grid and then converts it to degrees. Gpx writes
 * those degrees with the invariant culture, so the decimal separator does not depend on the
 * machine. Stream wraps text as UTF-8 bytes for readers that take a stream.
 */
using System.Globalization;
using System.IO;
using System.Text;
using Autofac;
using GalriRa.Geo;
using GalriRa.Persistence;
using Qualefen;
using Qualefen.Xml;

namespace GalriRa.Apex.Tests.Geo;

/// <summary>The Geo container as the program joins it, and GPX text written from coordinates.</summary>
internal static class GeoTestData
{
    public static IContainer Build()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenModule>();
        builder.RegisterModule<QualefenXmlModule>();
        builder.RegisterModule<PersistenceModule>();
        builder.RegisterModule<GalriRaGeoModule>();
        // the program's assembly, which GalriRa.Apex.Core's AppModule registers for AssemblyInfoReader
        builder.Register(_ => typeof(GeoTestData).Assembly);
        return builder.Build();
    }

    /// <summary>
    /// One clockwise lap of a stadium (200 m straights, 40 m half circles) near 51N 0E, a point
    /// every 5 m or so, turned 30 degrees, starting and ending halfway down the east straight.
    /// </summary>
    public static List<(double Lat, double Lon)> Lap()
    {
        const double l = 200, r = 40;
        // The perimeter is 400 + 80 * PI, about 651 m, so perimeter / 130 gives a step of about 5
        // m; turn is 30 degrees in radians.
        double arc = Math.PI * r, perimeter = 2 * l + 2 * arc, step = perimeter / 130, turn = Math.PI / 6;
        var points = new List<(double, double)>();
        // s walks the perimeter: down the east straight at x 40 from y 0 to -100, round the south
        // half circle, up the west straight at x -40, round the north half circle, and back down
        // to y 0; the epsilon keeps the final point at s equal to the perimeter, back at the
        // start, giving 131 points.
        for (double s = 0; s <= perimeter + 1e-9; s += step)
        {
            (double x, double y) = s switch
            {
                _ when s < l / 2 => (r, -s),
                _ when s < l / 2 + arc => (r * Math.Cos(-(s - l / 2) / r), -l / 2 + r * Math.Sin(-(s - l / 2) / r)),
                _ when s < 1.5 * l + arc => (-r, -l / 2 + (s - l / 2 - arc)),
                _ when s < 1.5 * l + 2 * arc => (r * Math.Cos(Math.PI - (s - 1.5 * l - arc) / r), l / 2 + r * Math.Sin(Math.PI - (s - 1.5 * l - arc) / r)),
                _ => (r, l / 2 - (s - 1.5 * l - 2 * arc)),
            };
            (x, y) = (x * Math.Cos(turn) - y * Math.Sin(turn), x * Math.Sin(turn) + y * Math.Cos(turn));
            // After rotation, metres become degrees using about 111,200 m per degree of latitude
            // and 111,320 * cos 51 degrees metres per degree of longitude.
            points.Add((51 + y / 111_200, x / (111_320 * Math.Cos(51 * Math.PI / 180))));
        }

        return points;
    }

    public static string Gpx(IEnumerable<(double Lat, double Lon)> points, string name = "Test Loop",
                             string trackExtras = "", string segmentExtras = "")
    {
        // The metadata holds the given name and a fixed time; trackExtras is inserted as raw XML
        // inside trk before the segment, and segmentExtras inside trkseg after the points.
        var text = new StringBuilder($"""
            <?xml version="1.0" encoding="utf-8"?>
            <gpx version="1.1" xmlns="http://www.topografix.com/GPX/1/1">
              <metadata>
                <name>{name}</name>
                <time>2024-05-01T10:00:00Z</time>
              </metadata>
              <trk>
                {trackExtras}
                <trkseg>

            """);
        foreach (var (lat, lon) in points)
        {
            // Each point becomes a trkpt with a fixed elevation of 10.
            text.AppendLine(string.Create(CultureInfo.InvariantCulture, $"      <trkpt lat=\"{lat}\" lon=\"{lon}\">\n        <ele>10</ele>\n      </trkpt>"));
        }

        text.AppendLine($"""
                  {segmentExtras}
                </trkseg>
              </trk>
            </gpx>
            """);
        return text.ToString();
    }

    public static MemoryStream Stream(string text) => new(Encoding.UTF8.GetBytes(text));
}
