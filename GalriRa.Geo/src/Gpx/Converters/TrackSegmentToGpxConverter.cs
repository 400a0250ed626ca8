using System.Threading.Tasks;
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using Qualefen.Xml;

namespace GalriRa.Geo.Gpx.Converters
{
    /// <summary>
    /// Converter for a track segment to Gpx markup.
    /// </summary>
    public class TrackSegmentToGpxConverter : ITrackSegmentToGpxConverter
    {
        private readonly ITrackPointToGpxConverter m_trackPointToGpxConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackSegmentToGpxConverter"/> class.
        /// </summary>
        /// <param name="trackPointToGpxConverter">The track point to GPX converter.</param>
        public TrackSegmentToGpxConverter(ITrackPointToGpxConverter trackPointToGpxConverter)
        {
            m_trackPointToGpxConverter = trackPointToGpxConverter.ThrowIfNull(nameof(trackPointToGpxConverter));
        }

        /// <summary>
        /// Converts the track segment to GPX markup and writes the result using the specified XML writer.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <param name="trackSegment">The track segment.</param>
        /// <returns>A task.</returns>
        public async Task WriteAsync(IXmlWriter writer, ITrackSegment trackSegment)
        {
            writer.ThrowIfNull(nameof(writer));
            trackSegment.ThrowIfNull(nameof(trackSegment));

            await writer.WriteStartElementAsync("trkseg").ConfigureAwait(false);

            // The points come before the extensions element, and its name and segment type are
            // written inside it.
            foreach (var point in trackSegment.Points)
            {
                await m_trackPointToGpxConverter.WriteAsync(writer, point).ConfigureAwait(false);
            }

            await writer.WriteStartElementAsync("extensions").ConfigureAwait(false);

            await writer.WriteElementAsync("name", trackSegment.Name).ConfigureAwait(false);
            await writer.WriteElementAsync("trackSegmentTypeTag", trackSegment.TrackSegmentTypeTag).ConfigureAwait(false);

            await writer.WriteEndElementAsync().ConfigureAwait(false);
            // The first end closes extensions and the second closes trkseg.
            await writer.WriteEndElementAsync().ConfigureAwait(false);
        }
    }
}
