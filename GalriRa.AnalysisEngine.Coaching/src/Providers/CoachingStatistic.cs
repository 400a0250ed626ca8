using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.AnalysisEngine.Coaching.Providers;

/// <summary>
/// Defines a potential element of coaching with a stateful value and the point of occurrence.
/// </summary>
/// <param name="Value">The measured value asociated with this coaching element.</param>
/// <param name="Unit">The unit of the measured value.</param>
/// <param name="PointOfOccurrence">The geo point where this coaching was triggered.</param>
[ExcludeFromCodeCoverage]
public record CoachingStatistic(
    ITimestampedMeasurement Value,
    UnitTag Unit,
    IGpsPoint PointOfOccurrence);
