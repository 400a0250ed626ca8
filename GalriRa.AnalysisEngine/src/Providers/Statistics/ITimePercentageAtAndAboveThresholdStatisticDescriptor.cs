using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Data;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Creates an at-or-above threshold descriptor; samples exactly at the threshold count.
/// </summary>
public delegate ITimePercentageAtAndAboveThresholdStatisticDescriptor
    TimePercentageAtAndAboveThresholdStatisticDescriptorFactory(
        string channelTag,
        (UnitTag unitTag, double value) threshold);

/// <summary>
/// Describes the percentage of time that a channel is at and above a threshold.
/// </summary>
public interface ITimePercentageAtAndAboveThresholdStatisticDescriptor : ITimePercentageThresholdStatisticDescriptor
{
}
