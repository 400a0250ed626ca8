using System.Threading.Tasks;
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using Qualefen.Xml;

namespace GalriRa.Geo.Gpx.Converters
{
    /// <summary>
    /// Implementation of <see cref="ITrackSourceToGpxConverter"/> that outputs markup for Gpx.
    /// </summary>
    /// <seealso cref="GalriRa.Geo.Gpx.Converters.ITrackSourceToGpxConverter" />
    public class TrackSourceToGpxConverter : ITrackSourceToGpxConverter
    {
        /// <summary>
        /// Converts the track source to GPX markup and writes the result using the specified XML writer.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <param name="trackSource">The track source.</param>
        /// <returns>A task.</returns>
        public async Task WriteAsync(IXmlWriter writer, TrackSource trackSource)
        {
            // TrackSource is a parameter that is not checked for null here, so only the writer is
            // checked.
            writer.ThrowIfNull(nameof(writer));

            await writer.WriteStartElementAsync("source").ConfigureAwait(false);

            await writer.WriteElementAsync("tag", trackSource.SourceTag).ConfigureAwait(false);
            // Only major, minor and revision are written, for example 2.1.5; the fourth version
            // part is dropped.
            await writer.WriteElementAsync("version", $"{trackSource.Version.Major}.{trackSource.Version.Minor}.{trackSource.Version.Revision}").ConfigureAwait(false);

            await writer.WriteEndElementAsync().ConfigureAwait(false);
        }
    }
}
