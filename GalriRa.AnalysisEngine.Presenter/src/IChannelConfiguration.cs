/*
 * Names a channel by its tag, its aliased tag and its unit tag.
 */
using System;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Presenter
{
    public interface IChannelConfiguration
    {
        String Tag { get; }
        String AliasedTag { get; }
        UnitTag UnitTag { get; }
    }
}
