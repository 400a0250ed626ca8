/*
 * A GPS point paired with a TimeSpan timestamp.
 */
using System;
using GalriRa.Geo.Geodetics;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.TimeRegions;

public interface ITimestampedGpsPoint
    : IGpsPoint
{
    TimeSpan Timestamp { get; }
}
