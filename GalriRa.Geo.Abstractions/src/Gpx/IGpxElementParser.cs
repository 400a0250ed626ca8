using GalriRa.Geo.Tracks;
using Qualefen.Xml;

namespace GalriRa.Geo.Gpx
{
    public interface IGpxElementParser
    {
        /// <summary>
        /// Name of the GPX element this parser handles, also used in parse error messages.
        /// </summary>
        string RootElement { get; }
    }
}

namespace GalriRa.Geo.Gpx.Parsers
{
    public interface IGpxTrackSegmentParser : IGpxElementParser
    {
        /// <summary>
        ///   Parses all the track segments in the current element.
        /// </summary>
        /// <param name="reader">The <see cref="IXmlReader"/> placed within the segment element, i.e. <c>trkseg</c>.</param>
        /// <param name="previousTrackPoint">
        ///   The previous point, if any. It should be passed in so that we could determine the distance to travel between the
        ///   previous and the current points.
        /// </param>
        /// <returns>The parsed track segment from the consumed segment element.</returns>
        ITrackSegment ReadSegment(IXmlReader reader, ITrackPoint previousTrackPoint);

        /// <summary>
        /// Replaced by ReadSegment, which also takes the previous point so distances can carry on
        /// across segments.
        /// </summary>
        [Obsolete("Use ReadSegment() instead.")]
        ITrackSegment ReadSegments(IXmlReader reader);
    }

    public interface IGpxTrackPointParser : IGpxElementParser
    {
        /// <summary>
        /// Appends the parsed point to the caller's list; the previous point is used to work out
        /// the distance travelled.
        /// </summary>
        void ReadAndAppendPoint(IXmlReader reader, IList<ITrackPoint> trackPoints, ITrackPoint previousTrackPoint);

        [Obsolete("Use ReadAndAppendPoint() instead.")]
        void ReadAndAppendTrackPoint(IXmlReader reader, IList<ITrackPoint> trackPoints);
    }
}
