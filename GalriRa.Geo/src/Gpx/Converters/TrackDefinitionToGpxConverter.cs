using System.Threading.Tasks;
using GalriRa.Geo.Tracks;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Xml;

namespace GalriRa.Geo.Gpx.Converters
{
    /// <summary>
    /// Converter for a track definition to Gpx markup.
    /// </summary>
    public class TrackDefinitionToGpxConverter : ITrackDefinitionToGpxConverter
    {
        private readonly ITrackMarkerToGpxConverter m_trackMarkerToGpxConverter;
        private readonly ITrackSegmentToGpxConverter m_trackSegmentToGpxConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackDefinitionToGpxConverter"/> class.
        /// </summary>
        /// <param name="trackMarkerToGpxConverter">The track marker to GPX converter.</param>
        /// <param name="trackSegmentToGpxConverter">The track segment to GPX converter.</param>
        public TrackDefinitionToGpxConverter(ITrackMarkerToGpxConverter trackMarkerToGpxConverter, ITrackSegmentToGpxConverter trackSegmentToGpxConverter)
        {
            m_trackMarkerToGpxConverter = trackMarkerToGpxConverter.ThrowIfNull(nameof(trackMarkerToGpxConverter));
            m_trackSegmentToGpxConverter = trackSegmentToGpxConverter.ThrowIfNull(nameof(trackSegmentToGpxConverter));
        }

        /// <summary>
        /// Converts the track definition to GPX markup and writes the result using the specified XML writer.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <param name="trackDefinition">The track definition.</param>
        /// <returns>A task.</returns>
        public async Task WriteAsync(IXmlWriter writer, ITrackDefinition trackDefinition)
        {
            writer.ThrowIfNull(nameof(writer));
            trackDefinition.ThrowIfNull(nameof(trackDefinition));

            // Writes the trk element: its type, an extensions block with length, direction and
            // markers, then one trkseg per segment.
            await writer.WriteStartElementAsync("trk").ConfigureAwait(false);

            await writer.WriteElementAsync("type", trackDefinition.TrackTypeTag).ConfigureAwait(false);

            await writer.WriteStartElementAsync("extensions").ConfigureAwait(false);

            await writer.WriteElementAsync("length", trackDefinition.Length).ConfigureAwait(false);
            // Direction is written as the numeric value of the enum, so reordering its members
            // changes the saved files.
            await writer.WriteElementAsync("direction", (int)trackDefinition.TrackDirection).ConfigureAwait(false);

            await writer.WriteStartElementAsync("markers").ConfigureAwait(false);

            foreach (var marker in trackDefinition.Markers)
            {
                await m_trackMarkerToGpxConverter.WriteAsync(writer, marker).ConfigureAwait(false);
            }

            // The first end closes markers and the second closes extensions; the segments must be
            // written after both, directly under trk.
            await writer.WriteEndElementAsync().ConfigureAwait(false);
            await writer.WriteEndElementAsync().ConfigureAwait(false);

            foreach (var segment in trackDefinition.Segments)
            {
                await m_trackSegmentToGpxConverter.WriteAsync(writer, segment).ConfigureAwait(false);
            }

            // Closes trk.
            await writer.WriteEndElementAsync().ConfigureAwait(false);
        }
    }
}
