/*
 * Pairs the GPS position vector tag with its component tags in a fixed order. The static property
 * is initialised once and exposes its array only as IEnumerable.
 */
using System.Collections.Generic;
using GalriRa.Tags.Schema;
using GalriRa.Tags;

namespace GalriRa.AnalysisEngine.Data
{
    public static class StandardVectorChannels
    {
        public static (ChannelTag vectorTag, IEnumerable<ChannelTag> tags) GpsPosition { get; } =
            (vectorTag: VectorChannelTags.GpsPosition, tags: new[]
            {
                ChannelTags.GpsLatitude,
                ChannelTags.GpsLongitude,
                ChannelTags.GpsAltitude,
                ChannelTags.GpsHeading,
                ChannelTags.GpsFixQuality
            });
    }
}
