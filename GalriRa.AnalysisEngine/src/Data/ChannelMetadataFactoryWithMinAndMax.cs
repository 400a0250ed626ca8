/*
 * Creates channel metadata; the SI minimum and maximum are optional and default to null.
 */
using System.Drawing;
using GalriRa.Tags.Schema;
using JetBrains.Annotations;

namespace GalriRa.AnalysisEngine.Data
{
    public delegate IChannelMetadata ChannelMetadataFactoryWithMinAndMax(string tag, string nameKey, QuantityTag quantityTag, string displayFormatString, Color defaultColor,
        double? siMinimum = default, double? siMaximum = default);
}
