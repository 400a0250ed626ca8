/*
 * Defines the signature for creating an outing track record from an outing id and a time range.
 */
namespace GalriRa.AnalysisEngine.Tracks;

using System;

using Qualefen.Data;

public delegate IOutingTrackRecord OutingTrackRecordFactory(Guid outingId, ITimeRange timeRange);
