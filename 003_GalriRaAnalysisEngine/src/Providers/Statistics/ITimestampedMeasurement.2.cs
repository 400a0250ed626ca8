using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface ITimestampedMeasurement : IMeasurement
{
    /// <summary>
    /// Null when the measurement has no single time, such as an average.
    /// </summary>
    TimeSpan? OccurredAt { get; }
}
