/*
 * Declares the factory that builds a channel comparison configuration. It takes a primary and a
 * reference outing data span, the unaliased tag, the tag as aliased for each span, and a unit tag.
 * ComparisonContextRepository resolves both aliased tags before it calls this factory.
 */
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter
{
    public delegate IChannelComparisonConfiguration ChannelComparisonConfigurationFactory(IOutingDataSpan primaryOutingDataSpan,
                                                                                           IOutingDataSpan referenceOutingDataSpan,
                                                                                           string tag,
                                                                                           string primaryAliasedTag,
                                                                                           string referenceAliasedTag,
                                                                                           UnitTag unitTag);
}
