namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Calculates the percentage of time that a channel is at and above, or at and below, a threshold.
/// </summary>
public interface ITimePercentageAtAndAboveOrBelowThresholdStatisticCalculator<TInputValue> : ISingleChannelStatisticCalculator<TInputValue>
    where TInputValue : struct, IEquatable<TInputValue>
{
}
