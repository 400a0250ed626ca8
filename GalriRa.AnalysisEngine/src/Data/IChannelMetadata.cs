/*
 * Channel metadata with a display name, a settable name factory, and a range in default,
 * explicit-unit or unit-scheme terms.
 */
using System;
using Qualefen.Data;
using JetBrains.Annotations;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Data
{
    public interface IChannelMetadata : IMetadataBase
    {
        string Name { get; }

        Func<string> NameFactory { get; set; }

        (double? minimum, double? maximum) GetRange();

        (double? minimum, double? maximum) GetRange(UnitTag? unitTag);

        (double? minimum, double? maximum) GetRange(UnitSchemeTag unitSchemeTag);
    }
}
