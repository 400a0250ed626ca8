/*
 * Contract taking track segments and returning them with tail aligned to head.
 */
using System.Collections.Generic;

namespace GalriRa.Geo.Tracks
{
    public interface ITrackTailAligner
    {
        IReadOnlyList<ITrackSegment> AlignTrackTailWithHead(IEnumerable<ITrackSegment> trackSegments);
    }
}
