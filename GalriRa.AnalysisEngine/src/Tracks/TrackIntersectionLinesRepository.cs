/*
 * Supplies the end intersection lines of a track definition, each a pair of GPS points. The lines
 * are generated from the definition's segments on the first request and taken from a cache keyed
 * by the definition afterwards.
 */
using System;
using System.Collections.Generic;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using Qualefen.Caching;

namespace GalriRa.AnalysisEngine.Tracks;

/// <summary>
/// Class for retrieving intersection lines for a <see cref="ITrackDefinition"/> object.
/// </summary>
public class TrackIntersectionLinesRepository : ITrackIntersectionLinesRepository
{
    private readonly ITrackSegmentIntersectionLinesGenerator m_trackSegmentIntersectionLinesGenerator;
    /// <summary>
    /// Maps a track definition to its list of end intersection lines, each line given as its two
    /// end points.
    /// </summary>
    private readonly Lazy<IConcurrentWeakReferenceCache<ITrackDefinition, IReadOnlyList<(IGpsPoint, IGpsPoint)>>> m_trackIntersectionLinesCache;

    /// <summary>
    /// Initializes a new instance of the <see cref="TrackIntersectionLinesRepository"/> class.
    /// </summary>
    public TrackIntersectionLinesRepository(
        ITrackSegmentIntersectionLinesGenerator trackSegmentIntersectionLinesGenerator,
        Lazy<IConcurrentWeakReferenceCache<ITrackDefinition, IReadOnlyList<(IGpsPoint, IGpsPoint)>>> trackIntersectionLinesCache)
    {
        m_trackSegmentIntersectionLinesGenerator = trackSegmentIntersectionLinesGenerator ?? throw new ArgumentNullException(nameof(trackSegmentIntersectionLinesGenerator));
        m_trackIntersectionLinesCache = trackIntersectionLinesCache ?? throw new ArgumentNullException(nameof(trackIntersectionLinesCache));
    }

    /// <inheritdoc />
    public IReadOnlyList<(IGpsPoint, IGpsPoint)> GetEndIntersectionLines(ITrackDefinition trackDefinition)
    {
        if (trackDefinition is null) throw new ArgumentNullException(nameof(trackDefinition));

        // The generator runs only when the definition has no cached list; either way the out value
        // holds the list, and the boolean result is not used.
        m_trackIntersectionLinesCache.Value.TryAddOrGetValue(trackDefinition, () => m_trackSegmentIntersectionLinesGenerator.GenerateEndIntersections(trackDefinition.Segments), out var intersectionLines);
        // The ! asserts that the out value is non-null after TryAddOrGetValue returns.
        return intersectionLines!;
    }
}
