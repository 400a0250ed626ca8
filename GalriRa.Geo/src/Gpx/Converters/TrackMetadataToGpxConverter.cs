/*
 * Writes the GPX metadata element for a track: its name, its creation time in UTC, a bounds
 * element whose attributes come from the track definition's minimum and maximum points, and an
 * extensions element holding the definition's center point. All coordinates are written in degrees
 * with invariant culture, and the elements opened inside metadata are closed before metadata
 * itself.
 */
using System.Globalization;
using System.Threading.Tasks;
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using Qualefen.Xml;

namespace GalriRa.Geo.Gpx.Converters
{
    /// <summary>
    /// Converter for a track to Gpx metadata markup.
    /// </summary>
    public class TrackMetadataToGpxConverter : ITrackMetadataToGpxConverter
    {
        /// <summary>
        /// The separators and the trailing Z are quoted literals, so the output does not vary by
        /// culture. The Z is only correct because the time is converted to UTC before formatting.
        /// </summary>
        private const string s_timeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";

        /// <summary>
        /// Converts the track to GPX markup for the metadata element and writes the result using the specified XML writer.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <param name="track">The track.</param>
        /// <returns>A task.</returns>
        public async Task WriteAsync(IXmlWriter writer, ITrack track)
        {
            writer.ThrowIfNull(nameof(writer));
            track.ThrowIfNull(nameof(track));

            // The definition is read once here and then supplies both the bounds and the center
            // point.
            var trackDefinition = track.TrackDefinition.Value;

            await writer.WriteStartElementAsync("metadata").ConfigureAwait(false);
            await writer.WriteElementAsync("name", track.Name.Value).ConfigureAwait(false);
            // For example, a created time of 14:30:00 local at UTC+2 is converted to 12:30:00 UTC
            // and written ending in T12:30:00Z.
            await writer.WriteElementAsync("time", track.CreatedTime.ToUniversalTime().ToString(s_timeFormat, CultureInfo.InvariantCulture)).ConfigureAwait(false);

            await writer.WriteStartElementAsync("bounds").ConfigureAwait(false);

            var minimumPoint = trackDefinition.MinimumPoint;
            await writer.WriteAttributeAsStringAsync("minlat", minimumPoint.LatitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);
            await writer.WriteAttributeAsStringAsync("minlon", minimumPoint.LongitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);

            var maximumPoint = trackDefinition.MaximumPoint;
            await writer.WriteAttributeAsStringAsync("maxlat", maximumPoint.LatitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);
            await writer.WriteAttributeAsStringAsync("maxlon", maximumPoint.LongitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);

            await writer.WriteEndElementAsync().ConfigureAwait(false);

            await writer.WriteStartElementAsync("extensions").ConfigureAwait(false);

            await writer.WriteStartElementAsync("center").ConfigureAwait(false);

            var centerPoint = trackDefinition.CenterPoint;
            await writer.WriteAttributeAsStringAsync("lat", centerPoint.LatitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);
            await writer.WriteAttributeAsStringAsync("lon", centerPoint.LongitudeDegrees.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);

            await writer.WriteEndElementAsync().ConfigureAwait(false);

            // The first call closes extensions and the second closes metadata.
            await writer.WriteEndElementAsync().ConfigureAwait(false);
            await writer.WriteEndElementAsync().ConfigureAwait(false);
        }
    }
}
