/*
 * Maps a time range and a time to a sample index: found indices are registered, then read back as
 * search start points.
 */
using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math.GpsMatched;

public interface IGpsMatchedIndexLookup
{
    int GetStartIndex(ITimeRange timeRange, TimeSpan targetTime);
    void RegisterNewIndex(ITimeRange timeRange, TimeSpan sampleTime, int index);
}
