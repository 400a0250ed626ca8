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
