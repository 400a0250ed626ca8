/*
 * Describes a statistic by its source channel tags. It supports equality and can be cloned with
 * other source channels.
 */
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.Providers.Statistics;

public interface IStatisticDescriptor : System.IEquatable<IStatisticDescriptor>
{
    IEnumerable<string> SourceChannelTags { get; }

    IStatisticDescriptor CloneWithSourceChannels(IEnumerable<string> sourceChannelTags);
}
