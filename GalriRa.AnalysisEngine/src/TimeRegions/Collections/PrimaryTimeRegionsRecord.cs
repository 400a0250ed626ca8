/*
 * Holds an immutable, non-null time-region collection together with whether a track definition was
 * applied when computing it.
 */
using System;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections
{
  public class PrimaryTimeRegionsRecord : IPrimaryTimeRegionsRecord
  {
    public PrimaryTimeRegionsRecord(
      ITimeRegionCollection timeRegions,
      bool trackApplied)
    {
      TimeRegions = timeRegions ?? throw new ArgumentNullException(nameof(timeRegions));
      TrackApplied = trackApplied;
    }

    public ITimeRegionCollection TimeRegions { get; }

    public bool TrackApplied { get; }
  }
}
