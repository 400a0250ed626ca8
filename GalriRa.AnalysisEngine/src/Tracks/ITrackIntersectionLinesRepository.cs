/*
 * Declares retrieval of a track definition's end intersection lines, each given as a start and end
 * GPS point.
 */
namespace GalriRa.AnalysisEngine.Tracks;

using System.Collections.Generic;

using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;

public interface ITrackIntersectionLinesRepository
{
    IReadOnlyList<(IGpsPoint Start, IGpsPoint End)> GetEndIntersectionLines(ITrackDefinition trackDefinition);
}
