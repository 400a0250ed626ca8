/*
 * Identifies one channel comparison by both spans, the unaliased tag, each span's aliased tag and
 * the unit tag. Because it is equatable, ComparisonContextRepository can use it as a semaphore
 * key.
 */
using System;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IChannelComparisonConfiguration : IEquatable<IChannelComparisonConfiguration>
    {
        GalriRa.AnalysisEngine.Providers.Outing.IOutingDataSpan PrimaryOutingDataSpan { get; }
        GalriRa.AnalysisEngine.Providers.Outing.IOutingDataSpan ReferenceOutingDataSpan { get; }
        String Tag { get; }
        String PrimaryAliasedTag { get; }
        String ReferenceAliasedTag { get; }
        UnitTag UnitTag { get; }
    }
}
