using GalriRa.AnalysisEngine.Providers.Channels;
using Qualefen.Data;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Creates an at-or-below threshold descriptor; samples exactly at the threshold count.
/// </summary>
public delegate ITimePercentageAtAndBelowThresholdStatisticDescriptor
    TimePercentageAtAndBelowThresholdStatisticDescriptorFactory(
        string channelTag,
        (UnitTag unitTag, double value) threshold);

/// <summary>
/// Describes the percentage of time that a channel is at and below a threshold.
/// </summary>
public interface ITimePercentageAtAndBelowThresholdStatisticDescriptor : ITimePercentageThresholdStatisticDescriptor
{
}
