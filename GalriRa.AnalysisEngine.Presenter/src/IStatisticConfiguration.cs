/*
 * Describes one statistic request by its descriptor and aliased descriptor, the aliased channel
 * tags, a calculation trigger factory, a unit tag and a notifiable time range scope. It is
 * equatable.
 */
using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IStatisticConfiguration : IEquatable<IStatisticConfiguration>
    {
        IStatisticDescriptor StatisticDescriptor { get; }
        IStatisticDescriptor AliasedStatisticDescriptor { get; }
        IEnumerable<String> AliasedChannelTags { get; }
        StatisticCalculationTriggerFactory CalculationTriggerFactory { get; }
        UnitTag UnitTag { get; }
        INotifiableValue<ITimeRange> Scope { get; }
    }
}
