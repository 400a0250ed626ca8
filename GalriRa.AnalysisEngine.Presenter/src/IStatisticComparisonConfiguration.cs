/*
 * Identifies one statistic comparison by its primary and reference spans, statistic descriptor and
 * unit tag. ComparisonContextRepository uses it as the statistic semaphore key.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IStatisticComparisonConfiguration : IEquatable<IStatisticComparisonConfiguration>
    {
        IOutingDataSpan PrimaryOutingDataSpan { get; }
        IOutingDataSpan ReferenceOutingDataSpan { get; }
        IStatisticDescriptor StatisticDescriptor { get; }
        UnitTag UnitTag { get; }
    }
}
