/*
 * Writes one track marker as a marker element that holds its type tag and two child elements,
 * start and end. Their lat and lon attributes carry the marker's Left and Right points in degrees.
 * Elements are opened and closed in strict nesting order, so each end call closes the most
 * recently opened element.
 */
using System.Globalization;
using System.Threading.Tasks;
using GalriRa.Geo.Tracks;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Xml;

namespace GalriRa.Geo.Gpx.Converters
{
    /// <summary>
    /// Converter for a track marker to Gpx markup.
    /// </summary>
    public class TrackMarkerToGpxConverter : ITrackMarkerToGpxConverter
    {
        /// <summary>
        /// Converts the track marker to GPX markup and writes the result using the specified XML writer.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <param name="trackMarker">The track marker.</param>
        /// <returns>A task.</returns>
        public async Task WriteAsync(IXmlWriter writer, ITrackMarker trackMarker)
        {
            writer.ThrowIfNull(nameof(writer));
            trackMarker.ThrowIfNull(nameof(trackMarker));

            await writer.WriteStartElementAsync("marker").ConfigureAwait(false);

            await writer.WriteElementAsync("trackMarkerTypeTag", trackMarker.TrackMarkerTypeTag).ConfigureAwait(false);

            await writer.WriteStartElementAsync("start").ConfigureAwait(false);

            // Left becomes start and Right becomes end, so swapping these would reverse the
            // marker's orientation in the output.
            var startPoint = trackMarker.Left;

            // The attributes must follow their start element before any child content is written.
            // Invariant culture keeps the decimal point as '.', so 51.5 never comes out as "51,5".
            await writer.WriteAttributeAsStringAsync("lat", startPoint.LatitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);
            await writer.WriteAttributeAsStringAsync("lon", startPoint.LongitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);

            await writer.WriteEndElementAsync().ConfigureAwait(false);

            await writer.WriteStartElementAsync("end").ConfigureAwait(false);

            var endPoint = trackMarker.Right;

            await writer.WriteAttributeAsStringAsync("lat", endPoint.LatitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);
            await writer.WriteAttributeAsStringAsync("lon", endPoint.LongitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);

            await writer.WriteEndElementAsync().ConfigureAwait(false);

            // Closes marker, the outermost element this method opened.
            await writer.WriteEndElementAsync().ConfigureAwait(false);
        }
    }
}
