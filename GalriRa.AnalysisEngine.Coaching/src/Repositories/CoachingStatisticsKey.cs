using GalriRa.Tags;
using Qualefen.Data;
using Qualefen.Extensions;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.AnalysisEngine.Coaching.Repositories;

/// <summary>
/// Defines a key for coaching statistics.
/// </summary>
/// <param name="ChannelTag">The tag value of the measurement channel to use.</param>
/// <param name="TimeRange">The time-range (including both ends) to define a slice of sensor date that is interesting.</param>
[ExcludeFromCodeCoverage]
public readonly record struct CoachingStatisticsKey(
    string ChannelTag,
    ITimeRange TimeRange);
