/*
 * Creates a periodic block; isContinuous defaults to true.
 */
using System;

namespace GalriRa.AnalysisEngine.MathChannels
{
    public delegate IPeriodicMathChannelBlock PeriodicMathChannelBlockFactory(TimeSpan startTime, TimeSpan endTime, TimeSpan samplingInterval, bool isContinuous = true);
}
