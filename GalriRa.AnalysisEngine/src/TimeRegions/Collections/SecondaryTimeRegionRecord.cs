/*
 * Serves as a cache key pairing a time range with an optional track definition. The track is
 * compared by reference and the range by its Equals, and the hash XORs the two.
 */
using System;
using GalriRa.Geo.Tracks;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections
{
  public class SecondaryTimeRegionRecord : ISecondaryTimeRegionRecord,
    IEquatable<ISecondaryTimeRegionRecord>,
    IEquatable<SecondaryTimeRegionRecord>
  {
    readonly ITrackDefinition? m_trackDefinition;
    readonly ITimeRange m_timeRange;

    public SecondaryTimeRegionRecord(
      ITimeRange timeRange,
      ITrackDefinition? trackDefinition)
    {
      m_timeRange = timeRange ?? throw new ArgumentNullException(nameof(timeRange));
      m_trackDefinition = trackDefinition;
    }

    public bool Equals(ISecondaryTimeRegionRecord? other) =>
      Equals(obj: other);

    public bool Equals(SecondaryTimeRegionRecord? other) =>
      Equals(obj: other);

    public override bool Equals(object? obj)
    {
      // Only another SecondaryTimeRegionRecord can be equal. Both typed Equals overloads route
      // here, so other ISecondaryTimeRegionRecord implementations never match.
      return obj is SecondaryTimeRegionRecord record &&
             record.m_trackDefinition == m_trackDefinition &&
             record.m_timeRange.Equals(obj: m_timeRange);
    }

    public override int GetHashCode()
    {
      // A null track contributes 0, so the hash is then just the range's hash.
      var trackHash = m_trackDefinition?.GetHashCode() ?? default;
      var rangeHash = m_timeRange.GetHashCode();
      var hash = trackHash ^ rangeHash;

      return hash;
    }
  }
}
