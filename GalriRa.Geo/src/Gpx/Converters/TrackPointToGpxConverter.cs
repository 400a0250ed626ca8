using System.Globalization;
using System.Threading.Tasks;
using GalriRa.Geo.Tracks;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Xml;

namespace GalriRa.Geo.Gpx.Converters
{
    /// <summary>
    /// Converter for a track point to Gpx markup.
    /// </summary>
    public class TrackPointToGpxConverter : ITrackPointToGpxConverter
    {
        /// <summary>
        /// Converts the track point to GPX markup and writes the result using the specified XML writer.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <param name="trackPoint">The track point.</param>
        /// <returns>A task.</returns>
        public async Task WriteAsync(IXmlWriter writer, ITrackPoint trackPoint)
        {
            writer.ThrowIfNull(nameof(writer));
            trackPoint.ThrowIfNull(nameof(trackPoint));

            await writer.WriteStartElementAsync("trkpt").ConfigureAwait(false);

            var gpsPoint = trackPoint.GpsPoint;

            // Attributes must come before the ele child element, or the writer can no longer
            // attach them to trkpt.
            await writer.WriteAttributeAsStringAsync("lat", gpsPoint.LatitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);
            await writer.WriteAttributeAsStringAsync("lon", gpsPoint.LongitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);
            await writer.WriteElementAsync("ele", gpsPoint.Altitude).ConfigureAwait(false);

            // sat is left out entirely when the satellite count is unknown.
            if (trackPoint.NumberOfSatellites != null)
            {
                await writer.WriteElementAsync("sat", trackPoint.NumberOfSatellites.Value).ConfigureAwait(false);
            }

            await writer.WriteStartElementAsync("extensions").ConfigureAwait(false);

            // Heading is held in radians and written in degrees; cumulativeDistance is the point's
            // running distance along the track.
            await writer.WriteElementAsync("heading", Qualefen.Data.Math.RadiansToDegrees(trackPoint.Heading)).ConfigureAwait(false);
            await writer.WriteElementAsync("cumulativeDistance", trackPoint.Distance).ConfigureAwait(false);

            await writer.WriteEndElementAsync().ConfigureAwait(false);
            await writer.WriteEndElementAsync().ConfigureAwait(false);
        }
    }
}
